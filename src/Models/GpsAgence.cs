/*
 * Describes one agency site, with raw coordinate strings, a typed map Position and an optional
 * distance that is filled in apart from the rest.
 */
using Xamarin.Forms;
using Xamarin.Forms.Maps;

namespace Cyribex.Models
{
  public class GpsAgence
  {
    public string Codeagence { get; set; }
    public string nom_site_bam { get; set; }
    /// <summary>
    /// Coordinates are kept as strings, so they must be parsed before any distance math.
    /// </summary>
    public string latitude { get; set; }
    public string longitude { get; set; }
    public string Codesgcash { get; set; }
    public string Adresseagence { get; set; }

    public string Type_site_bam { get; set; }
    public string Telephone_site_bam { get; set; }
    public string Gsm_site_bam { get; set; }
    public string Horaireouvmatin { get; set; }
    public string Horaireouvsoir { get; set; }
    public string Horairefermsoir { get; set; }

    public Position Position { get; set; }
    /// <summary>
    /// Nullable, so an agency with no computed distance stays null rather than 0.
    /// </summary>
    public double? distance { get; set; }

    /// <summary>
    /// Wraps a private field, so the value starts at default(StatutType) until it is set.
    /// </summary>
    public StatutType StatutCategory { get => _statutType; set => _statutType = value; }
    private StatutType _statutType;
  }
}
