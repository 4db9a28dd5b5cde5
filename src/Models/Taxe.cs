/*
 * Tax reply, with a status, an error text and a list of taxes whose amounts are all strings.
 */
using System.Collections.Generic;

namespace Cyribex.Models
{
  public class responseTaxe
  {
    public int response { get; set; }
    public string errorMsg { get; set; }
    public List<Taxe> taxes { get; set; }
  }

  public class Taxe
  {
    public string taxe_ttc { get; set; }
    public string taxe_tva { get; set; }
    public string taxe_ht { get; set; }
  }
}
