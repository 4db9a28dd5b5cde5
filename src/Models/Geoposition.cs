/*
 * Plain latitude/longitude pair in double form, with no range checking.
 */
namespace Cyribex.Models
{
  public class Geoposition
  {
    public double Latitude { get; set; }
    public double Longitude { get; set; }
  }
}
