/*
 * Reads and writes a chart source's index as XML: an index element with the source name and date,
 * holding pack elements, each containing c elements for charts and g elements for groups that nest
 * further c and g elements. Writing walks the source index's packs and recurses through each
 * chart's children, writing a chart that has children as a group. Loading parses the document,
 * sets the creation date and appends packs and charts to the source index without clearing what is
 * already there. Both directions pass chart names through scapeString, so a name holding tabs or
 * slashes comes back changed.
 */
using System;
using System.Globalization;
using System.IO;
using System.Net;
using System.Text;
using System.Xml;
using VisorCartas.Charts;

namespace VisorCartas.Sources
{
	/// <summary>
	/// Index of a source stored as an XML document.
	/// </summary>
	public class XmlIndex : ChartsIndex
	{
		public XmlIndex()
		{
		}

		public override void writeToFile(Stream stream)
		{
			// Disposing the writer also closes the stream passed in, so callers can't write to it
			// afterwards.
			using (StreamWriter writer = new StreamWriter(stream, Encoding.Default))
			{
				writeToFile(writer);
			}
		}

		public override void writeToFile(StreamWriter sw)
		{
			sw.Write("<index source='" + Util.encode(Source.Name) + "' date='");
			// Written day first with the invariant culture, as loadFile parses it; a failed parse
			// leaves CreationDate unchanged.
			sw.Write(CreationDate.ToString("dd/MM/yyyy HH:mm:ss", CultureInfo.InvariantCulture));
			sw.WriteLine("'>");
			// With no pack list, an empty index element is still written.
			if (Source.Index.ChartPacks != null)
			{
				foreach (ChartsPack pack in Source.Index.ChartPacks)
				{
					writeToFile(pack, sw);
				}
			}
			sw.WriteLine("</index>");
		}

		private void writeToFile(ChartsPack pack, StreamWriter sw)
		{
			// The pack type is written as the string at the enum's index, which getPackType maps
			// back on load; Visible is written as True or False, which bool.Parse accepts.
			sw.WriteLine("<pack name='" + Util.encode(pack.Name)
				+ "' type='" + ChartsPack.PackTypeStrings[(int)pack.Type]
				+ "' path='" + Util.encode(pack.Path)
				+ "' visible='" + pack.Visible
				+ "' format='" + Util.encode(pack.Format) + "'>");
			foreach (Chart chart in pack.Charts)
			{
				writeToFile(chart, sw);
			}
			sw.WriteLine("</pack>");
		}

		private void writeToFile(Chart chart, StreamWriter sw)
		{
			if (chart.getCharts() != null && chart.getCharts().Count > 0)
			{
				// A chart with children is written as a group
				sw.WriteLine("<g n='" + WebUtility.HtmlEncode(scapeString(chart.Name)) + "'>");
				foreach (Chart child in chart.getCharts())
				{
					writeToFile(child, sw);
				}
				sw.WriteLine("</g>");
				return;
			}
			// HtmlEncode also turns apostrophes into &#39;, which keeps the single-quoted
			// attributes intact.
			sw.WriteLine("<c n='" + WebUtility.HtmlEncode(scapeString(chart.Name)) + "' u='" + WebUtility.HtmlEncode(chart.Url) + "'/>");
		}

		public override void loadFile(Stream sr)
		{
			using (StreamReader reader = new StreamReader(sr, Encoding.Default))
			{
				loadFile(reader);
			}
		}

		public override void loadFile(StreamReader sr)
		{
			XmlDocument doc = new XmlDocument();
			// With no resolver, external entities and DTD references are not fetched while
			// loading.
			doc.XmlResolver = null;
			doc.Load(sr);

			// An absolute path, so a document whose root is not index fails here.
			XmlNode indexNode = doc.DocumentElement.SelectSingleNode("/index");
			if (indexNode == null)
			{
				throw new Exception("Formato de índice incorrecto. No se ha encontrado el nodo index");
			}

			if (indexNode.Attributes["date"] != null)
			{
				string date = indexNode.Attributes["date"].Value;
				try
				{
					Source.Index.CreationDate = DateTime.ParseExact(date, "dd/MM/yyyy HH:mm:ss", CultureInfo.InvariantCulture);
				}
				catch (Exception)
				{
				}
			}

			foreach (XmlNode packNode in doc.DocumentElement.SelectNodes("/index/pack"))
			{
				loadXmlPack(Source, packNode);
			}
		}

		private void loadXmlPack(ChartsSource source, XmlNode packNode)
		{
			ChartsPack pack = new ChartsPack();
			string name = getAttributeValue(packNode.Attributes["name"], "");
			string type = getAttributeValue(packNode.Attributes["type"], "");
			string path = getAttributeValue(packNode.Attributes["path"], "");
			// A missing visible attribute counts as true; any value other than true or false makes
			// bool.Parse throw.
			string visible = getAttributeValue(packNode.Attributes["visible"], "true");
			string format = getAttributeValue(packNode.Attributes["format"], ChartsPack.PackTypeStrings[2]);

			pack.Name = name;
			pack.Path = path;
			pack.Type = ChartsPack.getPackType(type);
			pack.Visible = bool.Parse(visible);
			pack.Format = format;
			pack.Source = source;
			source.Index.ChartPacks.Add(pack);

			// Plain charts are read before groups, so after loading every leaf chart in a pack
			// comes before its groups, whatever their order in the file. An element without an n
			// or u attribute throws here.
			foreach (XmlNode chartNode in packNode.SelectNodes("./c"))
			{
				Chart chart = new Chart("");
				chart.Name = WebUtility.HtmlDecode(scapeString(chartNode.Attributes["n"].Value));
				// The file name comes from the escaped name, e.g. a name of A/B becomes A-B and
				// the file A-B.pdf.
				chart.File = WebUtility.HtmlDecode(scapeString(chart.Name)) + ".pdf";
				chart.Url = WebUtility.HtmlDecode(chartNode.Attributes["u"].Value);
				chart.Pack = pack;
				pack.Charts.Add(chart);
			}

			foreach (XmlNode groupNode in packNode.SelectNodes("./g"))
			{
				Chart group = new Chart("");
				group.Name = WebUtility.HtmlDecode(scapeString(groupNode.Attributes["n"].Value));
				group.Pack = pack;
				pack.Charts.Add(group);
				loadXmlChart(group, groupNode);
			}
		}

		/// <summary>
		/// Recurses through nested g elements, with the same charts-before-groups order at each
		/// level.
		/// </summary>
		private void loadXmlChart(Chart group, XmlNode node)
		{
			foreach (XmlNode chartNode in node.SelectNodes("./c"))
			{
				Chart chart = new Chart("");
				chart.Name = WebUtility.HtmlDecode(scapeString(chartNode.Attributes["n"].Value));
				chart.Pack = group.Pack;
				chart.File = chart.Name + ".pdf";
				chart.Url = chartNode.Attributes["u"].Value;
				group.addChart(chart);
			}

			foreach (XmlNode groupNode in node.SelectNodes("./g"))
			{
				Chart subGroup = new Chart("");
				subGroup.Name = WebUtility.HtmlDecode(scapeString(groupNode.Attributes["n"].Value));
				subGroup.Pack = group.Pack;
				group.addChart(subGroup);
				loadXmlChart(subGroup, groupNode);
			}
		}

		/// <summary>
		/// Strips tabs and carriage returns and turns both slash kinds into dashes, e.g.
		/// "Carta\t1/2" becomes "Carta1-2"; null is returned as null.
		/// </summary>
		protected static string scapeString(string str)
		{
			string result = str;
			if (str != null)
			{
				result = result.Replace("\t", "");
				result = result.Replace("\r", "");
				result = result.Replace("/", "-");
				result = result.Replace("\\", "-");
			}
			return result;
		}

		/// <summary>
		/// Only a missing attribute gives the default; a present but empty attribute returns an
		/// empty string.
		/// </summary>
		public static string getAttributeValue(XmlAttribute att, string defaul)
		{
			if (att != null)
			{
				return att.Value;
			}
			return defaul;
		}
	}
}
