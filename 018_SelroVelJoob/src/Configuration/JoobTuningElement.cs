/*
 * One tuning entry for a named connection, with a required connection key, an optional pool size
 * and service start and stop timeouts. Each value is read defensively, so bad text falls back to a
 * default.
 */
using System;
using System.Configuration;

namespace SelroVel.Joob.Configuration
{
    public class JoobTuningElement : ConfigurationElement
    {
        [ConfigurationProperty("connection", IsRequired = true, IsKey = true)]
        public string Connection
        {
            get
            {
                return (string)base["connection"];
            }
            set { base["connection"] = value; }
        }

        [ConfigurationProperty("poolSize", IsRequired = false)]
        public int PoolSize
        {
            get
            {
                // A missing or non-numeric poolSize reads as 0; for example "abc" gives 0 and "8"
                // gives 8.
                var val = 0;
                object obj = base["poolSize"];
                if (obj != null && !int.TryParse(obj.ToString(), out val))
                {
                    val = 0;
                }
                return val;
            }
            set { base["poolSize"] = value; }
        }

        [ConfigurationProperty("serviceStartTimeout", IsRequired = false, DefaultValue = "0:10:00")]
        public TimeSpan ServiceStartTimeout
        {
            get
            {
                // The value is parsed from its text form. "0:10:00" parses as ten minutes, and
                // unparseable text such as "10min" also gives ten minutes.
                object obj = base["serviceStartTimeout"] ?? "0:10:0";
                TimeSpan ssto;
                if (!TimeSpan.TryParse(obj.ToString(), out ssto))
                {
                    ssto = new TimeSpan(0, 10, 0);
                }
                return ssto;
            }
            set { base["serviceStartTimeout"] = value; }
        }

        [ConfigurationProperty("serviceStopTimeout", IsRequired = false, DefaultValue = "0:8:00")]
        public TimeSpan ServiceStopTimeout
        {
            get
            {
                // Same pattern as the start timeout with an eight-minute default: "0:8:00" parses
                // as 0 hours, 8 minutes and 0 seconds.
                object obj = base["serviceStopTimeout"] ?? "0:8:0";
                TimeSpan ssto;
                if (!TimeSpan.TryParse(obj.ToString(), out ssto))
                {
                    ssto = new TimeSpan(0, 8, 0);
                }
                return ssto;
            }
            set { base["serviceStopTimeout"] = value; }
        }
       
    }
}
