/*
 * XML-serializable holder of one string, resp, which starts empty.
 */
using System.Xml.Serialization;

[XmlRoot ("getmodel")]
public class getmodel
{
	public string resp;

	public getmodel ()
	{
		resp = string.Empty;
	}
}
