// Stand-in for Unity's WWWForm: collects fields in order and gives them as a url-encoded body.
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;

namespace UnityEngine
{
	public class WWWForm
	{
		readonly List<KeyValuePair<string, byte[]>> fields = new List<KeyValuePair<string, byte[]>>();

		/// <summary>Adds a field; a repeated name is sent again. A null value throws, as in Unity.</summary>
		public void AddField(string fieldName, string value)
		{
			fields.Add(new KeyValuePair<string, byte[]>(fieldName, Encoding.UTF8.GetBytes(value)));
		}

		/// <summary>The body: name=value pairs joined by '&amp;', both parts url-encoded.</summary>
		public byte[] data
		{
			get
			{
				MemoryStream body = new MemoryStream();
				foreach (KeyValuePair<string, byte[]> pair in fields)
				{
					if (body.Length > 0)
						body.WriteByte((byte)'&');
					byte[] name = Encoding.UTF8.GetBytes(pair.Key);
					body.Write(WebUtility.UrlEncodeToBytes(name, 0, name.Length));
					body.WriteByte((byte)'=');
					body.Write(WebUtility.UrlEncodeToBytes(pair.Value, 0, pair.Value.Length));
				}
				return body.ToArray();
			}
		}

		/// <summary>The headers to send with the body (a new table on each read).</summary>
		public Hashtable headers
		{
			get
			{
				Hashtable h = new Hashtable();
				h["Content-Type"] = "application/x-www-form-urlencoded";
				return h;
			}
		}
	}
}
