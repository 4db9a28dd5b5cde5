/*
 * Rate types: a reply wrapping string tax amounts, a national rate over a decimal range and an
 * international rate over a double range.
 */
using System.Collections.Generic;

namespace Cyribex.Models
{
  public class responseTarif
  {
    public int response { get; set; }
    public string errorMsg { get; set; }
    public List<Tarif> taxes { get; set; }
  }

  /// <summary>
  /// The amounts arrive as strings, unlike the decimal and double fields of the two rate types
  /// below.
  /// </summary>
  public class Tarif
  {
    public string taxe_ttc { get; set; }
    public string taxe_tva { get; set; }
    public string taxe_ht { get; set; }
  }

  public class TarifNational
  {
    public int id_tarif_national { get; set; }
    /// <summary>
    /// The min and max bounds set the tranche this tarif_ttc applies to; whether each bound is
    /// inclusive is decided by whoever compares against them.
    /// </summary>
    public decimal min_tranche_tarif { get; set; }
    public decimal max_tranche_tarif { get; set; }
    public decimal tarif_ttc { get; set; }
    public int crbt { get; set; }
    public string libelle_produit { get; set; }
    public string Frais_Paiement { get; set; }
  }

  public class TarifInternational
  {
    public int id_tarif_international { get; set; }
    public int id_destination_pays { get; set; }
    public bool is_zone_destination { get; set; }
    public string libelle_destination { get; set; }
    public string unite { get; set; }
    /// <summary>
    /// These bounds are doubles, while montantttc stays a string next to the numeric tarif, so the
    /// two may need reconciling.
    /// </summary>
    public double borne_inferieur { get; set; }
    public double borne_superieur { get; set; }
    public string tranche { get; set; }
    public string valeur { get; set; }
    public string montantttc { get; set; }
    public double tarif { get; set; }
    public int id_service { get; set; }
    public int id_produit { get; set; }
    public string libelle_produit { get; set; }
    public string libelle_service { get; set; }
  }

}
