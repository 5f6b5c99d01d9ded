// Stand-in for the maker's HTTP client (LNetwork.HTTP), written from its callers (CaldaVio):
// UrlDownloader runs each task on its own thread with HttpWebRequest and reports the outcome.
using System;
using System.IO;
using System.Net;
using System.Threading;

namespace LNetwork.HTTP
{
	public enum HttpTaskMethod { GET_PAGE, POST }

	public class HttpDownloadResourceTask
	{
		public LNetwork.WebCrack.IUriCracker Url;
		public HttpTaskMethod Method = HttpTaskMethod.GET_PAGE;
	}

	public class OnDownloadCompleteEventArg
	{
		public bool succeed;
		public string DATA = "";
		public HttpDownloadResourceTask currentTask;
	}

	public delegate void OnDownloadCompleteEventHandler(object source, OnDownloadCompleteEventArg info);

	public class UrlDownloader
	{
		public event OnDownloadCompleteEventHandler OnDownloadComplete;

		/// <summary>Starts the task on a thread; OnDownloadComplete tells how it ended.</summary>
		public void AddHttpTask(HttpDownloadResourceTask task)
		{
			Thread thread = new Thread(delegate() { Download(task); });
			thread.IsBackground = true;
			thread.Start();
		}

		private void Download(HttpDownloadResourceTask task)
		{
			OnDownloadCompleteEventArg info = new OnDownloadCompleteEventArg();
			info.currentTask = task;
			try
			{
				HttpWebRequest request = (HttpWebRequest)WebRequest.Create(task.Url.Uri);
				request.Timeout = 30000;
				if (task.Method == HttpTaskMethod.POST)
				{
					request.Method = "POST";
					request.ContentType = "application/x-www-form-urlencoded";
					request.ContentLength = 0;
				}
				using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
				using (StreamReader reader = new StreamReader(response.GetResponseStream()))
				{
					info.DATA = reader.ReadToEnd();
					info.succeed = true;
				}
			}
			catch (Exception e)
			{
				info.DATA = e.Message;
			}
			OnDownloadCompleteEventHandler handler = OnDownloadComplete;
			if (handler != null) handler(this, info);
		}
	}
}
