/*
 * Shipment tracking data: replies that split results into two lists, one event per Tracking entry,
 * and a summary per parcel in TrackingDetail.
 */
using System.Collections.Generic;

namespace Cyribex.Models
{
  public class responseTraking
  {
    public int response { get; set; }
    public string errorMsg { get; set; }

    /// <summary>
    /// The two lists use the same Tracking type and may each be empty or null on their own.
    /// </summary>
    public List<Tracking> lstsmi { get; set; }
    public List<Tracking> lsteips { get; set; }
  }

  public class Tracking
  {
    public string code_bordereau { get; set; }
    public string etat { get; set; }
    public string date_etat { get; set; }
    public string date_etat_affichage { get; set; }
    public string time_etat { get; set; }
    public string lieu { get; set; }
    public string libelle_service { get; set; }
    public string anomalie { get; set; }
    public string mesureanomalie { get; set; }
    public string id_statut { get; set; }
    public string code_sitebam { get; set; }
    /// <summary>
    /// These strings must be parsed before a pin can be placed or fed to MapHelper.
    /// </summary>
    public string latitude { get; set; }
    public string longitude { get; set; }
    public string nom_site_bam { get; set; }

    /// <summary>
    /// Like GpsAgence, this holds a private StatutType that stays at its default until assigned.
    /// </summary>
    public StatutType StatutCategory { get => _statutType; set => _statutType = value; }
    private StatutType _statutType;
  }

  public class responseTrakingDetail
  {
    public int response { get; set; }
    public string errorMsg { get; set; }

    public List<TrackingDetail> lstsmi { get; set; }
    /// <summary>
    /// Spelled lstips here but lsteips in responseTraking, so a deserializer will match the two to
    /// different keys.
    /// </summary>
    public List<TrackingDetail> lstips { get; set; }

  }

  /// <summary>
  /// Parcel summary where weight, amounts and dates are all strings.
  /// </summary>
  public class TrackingDetail
  {
    public string code_bordereau { get; set; }
    public string libelle_produit { get; set; }
    public string date_depot { get; set; }
    public string destination { get; set; }
    public string date_livraison { get; set; }
    public string poids { get; set; }
    public string destinataire { get; set; }
    public string dernier_statut { get; set; }
    public string lieu_depot { get; set; }
    public string id_statut { get; set; }
    public string code_sitebam { get; set; }
    public string mtt_crbt { get; set; }
    public string delaigarde { get; set; }
  }
}
