using System;

namespace VisorCartas.Charts
{
    /// <summary>
    /// Representa un plan de vuelo
    /// </summary>
    public class Flight
    {
        private Airport departure;
        private Airport destination;
        private Airport alternate;
        /// <summary>
        /// These start empty rather than null, so the getters return "" until a value is assigned.
        /// </summary>
        private string departureIcao = "";
        private string destinationIcao = "";
        private string alternateIcao = "";

        /// <summary>
        /// Aeropuerto de salida
        /// </summary>
        public Airport Departure
        {
            get
            {
                return departure;
            }
            set
            {
                departure = value;
            }
        }

        /// <summary>
        /// Icao del aeropuerto de salida
        /// </summary>
        public string DepartureIcao
        {
            get
            {
                return departureIcao;
            }
            set
            {
                departureIcao = value;
            }
        }

        /// <summary>
        /// Aeropuerto de destino
        /// </summary>
        public Airport Destination
        {
            get
            {
                return destination;
            }
            set
            {
                destination = value;
            }
        }

        /// <summary>
        /// Icao del aeropuerto de destino
        /// </summary>
        public string DestinationIcao
        {
            get
            {
                return destinationIcao;
            }
            set
            {
                destinationIcao = value;
            }
        }

        /// <summary>
        /// Aeropuerto alterno
        /// </summary>
        public Airport Alternate
        {
            get
            {
                return alternate;
            }
            set
            {
                alternate = value;
            }
        }

        /// <summary>
        /// Icao del aeropuerto alterno
        /// </summary>
        public string AlternateIcao
        {
            get
            {
                return alternateIcao;
            }
            set
            {
                alternateIcao = value;
            }
        }

        /// <summary>
        /// Serializa el plan de vuelo
        /// </summary>
        /// <returns>string serializado</returns>
        public string serialize()
        {
            // Always emits exactly two semicolons, so there are three fields. A missing airport
            // gives an empty field, e.g. departure only becomes "LEMD;;". The text comes from the
            // Airport objects, not from the Icao string properties.
            return (Departure==null?"":Departure.Icao)+";"+(Destination==null?"":Destination.Icao)+";"+(Alternate==null?"":Alternate.Icao);
        }

        /// <summary>
        /// Deserializa un plan de vuelo
        /// </summary>
        /// <param name="s">cadena serializada</param>
        public void deserialize(string s)
        {
            // A null or empty string returns without error and leaves every field unchanged.
            if (s != null && !s.Equals(""))
            {
                string[] airports = s.Split(';');
                // Only a line with exactly two semicolons is accepted. Empty fields are kept as
                // empty codes, so "LEMD;LEBL;" sets an empty alternate.
                if (airports.Length == 3)
                {
                    // Only the Icao strings are set here. The Airport properties keep whatever
                    // they held before.
                    DepartureIcao = airports[0];
                    DestinationIcao = airports[1];
                    AlternateIcao = airports[2];
                }
                else
                {
                    // The count is checked before any assignment, so a malformed line changes
                    // nothing.
                    throw new Exception("Formato incorrecto.");
                }
            }
        }
    }
}
