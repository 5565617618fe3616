/*
 * Gives each message the name and version that Send writes into the header.
 */
using System;
using System.Xml.Serialization;

namespace TzPbsComm
{
    public interface TzPbsMessage
    {
        [XmlIgnore]
        string Name { get; }
        [XmlIgnore]
        int Version { get; }
    }
}
