/*
 * City list reply, with a status, an error text and city codes and names.
 */
using System.Collections.Generic;

namespace Cyribex.Models
{
    public class responseVilles
    {
        public int response { get; set; }
        public string errorMsg { get; set; }
        public List<Villes> Villes { get; set; }
    }

    public class Villes
    {
      public string codeville { get; set; }
      public string nomville { get; set; }
    }
}
