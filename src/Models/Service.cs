/*
 * Service list reply, with a status, an error text and services, each carrying an id, a name and
 * two flags stored as strings.
 */
using System.Collections.Generic;

namespace Cyribex.Models
{
  public class responseService
  {
    public int response { get; set; }
    public string errorMsg { get; set; }
    public List<Service> Services { get; set; }
  }

  public class Service
  {
    public string idservice { get; set; }
    public string nomservice { get; set; }
    public string codeexclusivite { get; set; }
    public string flagtxtmontant { get; set; }
  }
}
