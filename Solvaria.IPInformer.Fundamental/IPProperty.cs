/*
 * Carries an internal and a public IP address string plus an update timestamp.
 */
using System;

namespace Solvaria.IPInformer.Fundamental
{
    public class IPProperty : PropertyBase
    {
        public string InternalIP { get; set; }

        public string PublicIP { get; set; }

        public DateTime UpdateDateTime { get; set; }
    }
}
