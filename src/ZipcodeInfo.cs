/*
 * Serializable holder for a postal code with its post station, Amphur and city names. Zipcode is
 * stored as an int, so leading zeros are not kept.
 */
using System;

namespace RaldeZo
{
    [Serializable()]
    public class ZipcodeInfo
    {
        public string PostStationName { get; set; } 
    
        public string Amphur { get; set; } 

        public string City { get; set; }

        public int Zipcode { get; set; } 

        public ZipcodeInfo()
        {
            
        }

        public ZipcodeInfo(int postCode, string postStationName, string amphur, string city)
        {
            PostStationName = postStationName;
            Amphur = amphur;
            City = city;
            Zipcode = postCode;
        }
    }
}
