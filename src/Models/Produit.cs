/*
 * Product list reply, with a status, an error text and two separate product lists; product fields
 * all stay strings, amounts included.
 */
using System.Collections.Generic;

namespace Cyribex.Models
{
  public class responseProduit
  {
    public int response { get; set; }
    public string errorMsg { get; set; }
    public List<Produit> Produits { get; set; }
    /// <summary>
    /// A second list of the same Produit type, which is filled independently of Produits.
    /// </summary>
    public List<Produit> mes_produits { get; set; }
  }

  public class Produit
  {
    public string idservice { get; set; }
    public string nomservice { get; set; }
    public string codeexclusivite { get; set; }
    public string flagtxtmontant { get; set; }
    public string idproduit { get; set; }
    public string libproduit { get; set; }
    public string libeproduit { get; set; }
    public string delailivraison { get; set; }
    /// <summary>
    /// The price is a string, so it must be parsed before any arithmetic.
    /// </summary>
    public string montantttc { get; set; }
    public string disponible_vd { get; set; }
    public string disponible_pod { get; set; }
  }
}
