/*
 * Country list reply, with a numeric status, an error text and the countries themselves.
 */
using System.Collections.Generic;

namespace Cyribex.Models
{
  public class responsePays
  {
    public int response { get; set; }
    public string errorMsg { get; set; }
    public List<Pays> Pays { get; set; }
  }

  public class Pays
  {
    public int codepays { get; set; }
    public string nompays { get; set; }
  }
}
