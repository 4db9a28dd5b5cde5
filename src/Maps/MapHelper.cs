/*
 * Computes the great-circle distance between two points given in degrees, using the spherical law
 * of cosines.
 */
using System;

namespace Cyribex.Maps
{
  public static class MapHelper
  {
    public static double CalculateDistance(double lat1, double lon1, double lat2, double lon2, char unit)
    {
      double theta = lon1 - lon2;
      double dist = (Math.Sin(Deg2Rad(lat1)) * Math.Sin(Deg2Rad(lat2))) + (Math.Cos(Deg2Rad(lat1)) * Math.Cos(Deg2Rad(lat2)) * Math.Cos(Deg2Rad(theta)));
      // Rounding can take the sum just above 1 for two equal points, where Acos has no value.
      dist = Math.Acos(Math.Min(1, dist));
      dist = Rad2Deg(dist);
      // The arc in degrees times 60 gives nautical miles, and times 1.1515 gives statute miles;
      // e.g. one degree of longitude on the equator gives about 69.09 miles.
      dist = dist * 60d * 1.1515;

      // 'K' turns that 69.09 into about 111.19, 'N' into about 60; any other char returns statute
      // miles.
      if (unit == 'K')
        dist = dist * 1.609344;
      else if (unit == 'N')
        dist = dist * 0.8684;
      return dist;
    }

    private static double Deg2Rad(double deg)
    {
      return (deg * Math.PI / 180.0);
    }

    private static double Rad2Deg(double rad)
    {
      return rad / Math.PI * 180.0;
    }
  }
}
