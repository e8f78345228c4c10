/*
 * XML-serialized description of an online version, with Value, Setup and Portable elements under
 * an OnlineVersion root.
 */
using System.Xml.Serialization;

namespace TeachMe.Application
{
    [XmlRoot("OnlineVersion")]
    public class OnlineVersion
    {
        [XmlElement("Value")]
        public string Value { get; set; }

        [XmlElement("Setup")]
        public string Setup { get; set; }

        [XmlElement("Portable")]
        public string Portable { get; set; }

        /// <summary>
        /// Returns a new object holding the same three strings.
        /// </summary>
        public OnlineVersion Copy()
        {
            return new OnlineVersion()
                       {
                           Value = Value,
                           Portable = Portable,
                           Setup = Setup
                       };
        }
    }
}
