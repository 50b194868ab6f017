/*
 * Classes shaped like a maps lookup response: a root with a status and results, each result an
 * address plus geometry holding a location. The location also carries a distance in whole
 * kilometres.
 */
using System;
using System.Collections.Generic;

namespace AppDomain.Models
{
    public class GoogleMapsGeometry
    {
        public GoogleMapsLocation location { get; set; }
    }

    public class GoogleMapsLocation
    {
        public double Lat { get; set; }
        public double Lng { get; set; }
        public int DistanceInKm { get; set; }
    }


    public class GoogleMapsResult
    {
        public string formatted_address { get; set; }
        public GoogleMapsGeometry geometry { get; set; }
    }


    public class GoogleMapsRoot
    {
        public List<GoogleMapsResult> results { get; set; }
        public string status { get; set; }
    }



}
