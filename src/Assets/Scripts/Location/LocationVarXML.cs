/*
 * XML-serializable list of LocationVar under the root LocationVarXML. The constructor copies the
 * given list and keeps the empty one on null; GetDataNewType also returns a copy.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

[Serializable]
[XmlRoot("LocationVarXML")]
public class LocationVarXML
{
    [XmlArray("locations")]
    [XmlArrayItem("location")]
    public List<LocationVar> locations = new List<LocationVar>();

    public LocationVarXML()
    {
    }

    public LocationVarXML(List<LocationVar> locationsToSave)
    {
        if (locationsToSave != null)
        {
            locations = new List<LocationVar>(locationsToSave);
        }
    }

    public List<LocationVar> GetDataNewType()
    {
        return new List<LocationVar>(locations);
    }
}
