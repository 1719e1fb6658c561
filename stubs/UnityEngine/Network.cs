// Stand-in of Unity's WWW and WWWForm (no registry serves Unity): real requests, done before the coroutine resumes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;

namespace UnityEngine
{
	public class WWWForm
	{
		readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
		readonly List<KeyValuePair<string, byte[]>> files = new List<KeyValuePair<string, byte[]>>();
		public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value ?? "")); }
		public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }
		public void AddBinaryData(string fieldName, byte[] contents) { files.Add(new KeyValuePair<string, byte[]>(fieldName, contents)); }
		/// <summary>Multipart when there is binary data, else URL-encoded.</summary>
		internal HttpContent Content()
		{
			if (files.Count == 0) return new FormUrlEncodedContent(fields);
			var m = new MultipartFormDataContent();
			foreach (var f in fields) m.Add(new StringContent(f.Value), f.Key);
			foreach (var f in files) m.Add(new ByteArrayContent(f.Value), f.Key, "file.dat");
			return m;
		}
	}

	public class WWW
	{
		static readonly HttpClient client = new HttpClient();
		public readonly string url;
		public readonly string text;
		/// <summary>Null, or the transport failure or HTTP error status.</summary>
		public readonly string error;
		public readonly byte[] bytes = new byte[0];

		public WWW(string url) : this(url, null) { }
		/// <summary>A relative URL is resolved against Application.absoluteURL; file:// reads a local file.</summary>
		public WWW(string url, WWWForm form)
		{
			this.url = url;
			try
			{
				Uri uri = new Uri(new Uri(Application.absoluteURL), url);
				if (uri.IsFile) bytes = File.ReadAllBytes(uri.LocalPath);
				else
				{
					var response = (form == null ? client.GetAsync(uri) : client.PostAsync(uri, form.Content())).GetAwaiter().GetResult();
					bytes = response.Content.ReadAsByteArrayAsync().GetAwaiter().GetResult();
					if (!response.IsSuccessStatusCode) error = (int)response.StatusCode + " " + response.ReasonPhrase;
				}
			}
			catch (Exception e) { error = e.Message; }
			text = Encoding.UTF8.GetString(bytes);
		}
		/// <summary>Decodes PNG or JPEG.</summary>
		public Texture2D texture { get { return Texture2D.Decode(bytes); } }
	}
}
