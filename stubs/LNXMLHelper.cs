// Stand-in for the maker's XML settings store (LNXMLHelper), written from its callers: one XML
// document, a key is a slash path of elements, strings are stored as text and other objects
// through XmlSerializer.
using System;
using System.IO;
using System.Xml;
using System.Xml.Serialization;

namespace LNXMLHelper
{
	public class Err : Exception
	{
		public int Number;
		public string source;

		public Err(int number, string source, string message) : base(message)
		{
			Number = number;
			this.source = source;
		}
	}

	public class LNXMLHelper
	{
		private XmlDocument doc = new XmlDocument();
		private string file;

		public LNXMLHelper()
		{
			doc.AppendChild(doc.CreateElement("root"));
		}

		/// <summary>Loads the file when it exists; it is also the default target of SaveToFile().</summary>
		public string useFile
		{
			get { return file; }
			set
			{
				file = value;
				if (File.Exists(value))
				{
					try { doc.Load(value); }
					catch (XmlException e) { throw new Err(1, value, e.Message); }
				}
			}
		}

		private XmlElement Find(string key, bool create)
		{
			XmlElement node = doc.DocumentElement;
			foreach (string name in key.Split(new char[] { '/' }, StringSplitOptions.RemoveEmptyEntries))
			{
				XmlElement child = node[name];
				if (child == null)
				{
					if (!create) return null;
					child = (XmlElement)node.AppendChild(doc.CreateElement(name));
				}
				node = child;
			}
			return node;
		}

		public bool KeyExists(string key)
		{
			return Find(key, false) != null;
		}

		public string GetKey(string key)
		{
			XmlElement node = Find(key, false);
			if (node == null) throw new Err(2, key, "Key not found: " + key);
			// A key's own text: the keys below it are not part of its value.
			string text = "";
			foreach (XmlNode part in node.SelectNodes("text()")) text += part.Value;
			return text;
		}

		public object GetKey(string key, Type type)
		{
			XmlElement node = Find(key, false);
			if (node == null || node.FirstChild == null) throw new Err(2, key, "Key not found: " + key);
			using (XmlNodeReader reader = new XmlNodeReader(node.FirstChild))
				return new XmlSerializer(type).Deserialize(reader);
		}

		/// <summary>Stores value under key, keeping the keys below a string; every caller passes a null parent.</summary>
		public void PutKey(string key, XmlElement parent, object value)
		{
			XmlElement node = Find(key, true);
			if (value is string)
			{
				for (XmlNode old = node.SelectSingleNode("text()"); old != null; old = node.SelectSingleNode("text()"))
					node.RemoveChild(old);
				node.PrependChild(doc.CreateTextNode((string)value));
				return;
			}
			node.RemoveAll();
			XmlDocument part = new XmlDocument();
			using (XmlWriter writer = part.CreateNavigator().AppendChild())
				new XmlSerializer(value.GetType()).Serialize(writer, value);
			node.AppendChild(doc.ImportNode(part.DocumentElement, true));
		}

		public void DelKey(string key)
		{
			XmlElement node = Find(key, false);
			if (node != null) node.ParentNode.RemoveChild(node);
		}

		public void SaveToFile()
		{
			SaveToFile(file);
		}

		public void SaveToFile(string fileName)
		{
			try { doc.Save(fileName); }
			catch (Exception e) { throw new Err(3, fileName, e.Message); }
		}
	}
}
