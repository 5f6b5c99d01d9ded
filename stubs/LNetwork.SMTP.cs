// Stand-in for the maker's mail library (LNetwork.SMTP), written from its callers (Conveyer, Options).
// SMTPMailer checks each task's recipients with a real SMTP dialogue: the MX hosts of the domain
// through SMTPHelper.Dns at ipAddrStr, then HELO, MAIL FROM, RCPT TO and QUIT on port 25 of the first
// host that answers, directly or through the SOCKS5 proxy that Server names. At most Pool tasks run at
// once, each on its own thread, and the events are raised on those threads.
using System;
using System.Collections;
using System.IO;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace LNetwork.SMTP
{
	public delegate void SMTPTaskCompletedHandler(object source, SMTPMailingTaskInfo _taskInfo);
	public delegate void SMTPMessageSendedHandler(object source, SMTPMessageInfo _mesInfo);
	public delegate void MxGettedEventHandler(object source, MxGettedEventArg mxInfo);
	public delegate void ConnectedToSmtpEventHandler(object source, ConnectedToSmtpEventArg conInfo);
	public delegate void InitStopEventHandler(object sender, InitStopPrgs e);

	/// <summary>
	/// One check. Server is "host:port" of a SOCKS5 proxy, or null to connect directly; Login and
	/// Password, when set, answer the proxy's user/password method. Timeout is in milliseconds. Body is
	/// not sent: the callers only verify (it is always empty), so the dialogue has no DATA.
	/// </summary>
	public class SMTPMailingTask
	{
		public string Body, From, AgentsDomain, Server, Login, Password;
		public string[] RCPT;
		public int Timeout;
	}

	/// <summary>A task not finished yet: the messages of its recipients not reported yet.</summary>
	public class SMTPMailingTaskInfo
	{
		public ArrayList _listOfMesInfo = new ArrayList();
	}

	/// <summary>The result for one recipient: Succeed on 250/251, else ErrorInfo; sessionLog is the dialogue.</summary>
	public class SMTPMessageInfo
	{
		public string RCPT;
		public int _taskID;
		public bool Succeed;
		public SMTPErrorInfo ErrorInfo = new SMTPErrorInfo();
		public string sessionLog = "";
	}

	/// <summary>The server's reply code and text, or a socket error code (10060 timeout) and its message.</summary>
	public class SMTPErrorInfo
	{
		public int ErrorCode;
		public string ErrorMessage = "";
	}

	public class MxGettedEventArg
	{
		public int TaskId;
		public ArrayList SmtpHosts;
	}

	public class ConnectedToSmtpEventArg
	{
		public int TaskId;
		public string Description;
	}

	/// <summary>Argument of InitStop: how many tasks still run after the queue was dropped.</summary>
	public class InitStopPrgs : EventArgs
	{
		public int Count;
	}

	public class SMTPMailer
	{
		/// <summary>The DNS server the MX lookups ask.</summary>
		public static string ipAddrStr;

		private static SMTPMailer instance;
		private object sync = new object(), stopSync = new object();
		private Queue queue = new Queue();
		private ArrayList running = new ArrayList();
		private int pool = 1, nextId, stopLeft;

		private class Job
		{
			public int Id;
			public SMTPMailingTask Task;
			public SMTPMailingTaskInfo Info = new SMTPMailingTaskInfo();
		}

		/// <summary>Raised when a task's work ends, after its MessageSended.</summary>
		public event SMTPTaskCompletedHandler TaskCompleted;
		public event SMTPMessageSendedHandler MessageSended;
		public event MxGettedEventHandler MxGetted;
		/// <summary>Raised after each connection attempt; Description tells how it went.</summary>
		public event ConnectedToSmtpEventHandler ConnectedToSmtp;
		public event InitStopEventHandler InitStop;
		public event EventHandler StopPrgs;
		public event EventHandler StopCompleted;

		public static SMTPMailer GetInstance()
		{
			lock (typeof(SMTPMailer))
			{
				if (instance == null)
					instance = new SMTPMailer();
				return instance;
			}
		}

		/// <summary>How many tasks may run at once.</summary>
		public int Pool
		{
			set
			{
				lock (sync) pool = Math.Max(1, value);
				Pump();
			}
		}

		/// <summary>Tasks running now.</summary>
		public int Count { get { lock (sync) return running.Count; } }

		/// <summary>Tasks running and queued.</summary>
		public int TotalCount { get { lock (sync) return running.Count + queue.Count; } }

		/// <summary>Queues the task and returns its id, the TaskId/_taskID of its events.</summary>
		public int AddMailingTask(SMTPMailingTask task)
		{
			Job job = new Job();
			job.Task = task;
			foreach (string rcpt in task.RCPT)
			{
				SMTPMessageInfo mes = new SMTPMessageInfo();
				mes.RCPT = rcpt;
				job.Info._listOfMesInfo.Add(mes);
			}
			lock (sync)
			{
				job.Id = ++nextId;
				foreach (SMTPMessageInfo mes in job.Info._listOfMesInfo)
					mes._taskID = job.Id;
				queue.Enqueue(job);
			}
			Pump();
			return job.Id;
		}

		/// <summary>The unfinished tasks, running and queued.</summary>
		public SMTPMailingTaskInfo[] GetMailingStat()
		{
			lock (sync)
			{
				ArrayList infos = new ArrayList();
				foreach (Job job in running) infos.Add(job.Info);
				foreach (Job job in queue) infos.Add(job.Info);
				return (SMTPMailingTaskInfo[])infos.ToArray(typeof(SMTPMailingTaskInfo));
			}
		}

		/// <summary>
		/// Drops the queue; the running tasks finish. InitStop tells how many run, StopPrgs follows
		/// each of them, StopCompleted the last one, or comes at once when none runs.
		/// </summary>
		public void RemoveAllTasks()
		{
			lock (stopSync)
			{
				lock (sync)
				{
					queue.Clear();
					stopLeft = running.Count;
				}
				InitStopPrgs args = new InitStopPrgs();
				args.Count = stopLeft;
				if (InitStop != null) InitStop(this, args);
				if (stopLeft == 0 && StopCompleted != null) StopCompleted(this, EventArgs.Empty);
			}
		}

		private void Pump()
		{
			lock (sync)
			{
				while (running.Count < pool && queue.Count > 0)
				{
					Job job = (Job)queue.Dequeue();
					running.Add(job);
					Thread thread = new Thread(delegate() { Run(job); });
					thread.IsBackground = true;
					thread.Start();
				}
			}
		}

		private void Run(Job job)
		{
			SMTPMailingTask task = job.Task;
			StringBuilder log = new StringBuilder();
			SMTPErrorInfo failure = null;
			ArrayList replies = new ArrayList();
			TcpClient client = null;
			try
			{
				string rcpt0 = task.RCPT[0];
				SMTPHelper.Dns dns = new SMTPHelper.Dns();
				dns.DefaultDns = ipAddrStr;
				string errorStr = "";
				bool getOut = false;
				MxGettedEventArg mx = new MxGettedEventArg();
				mx.TaskId = job.Id;
				mx.SmtpHosts = dns.GetMXRecord(rcpt0.Substring(rcpt0.LastIndexOf('@') + 1), ref errorStr, task.Timeout, ref getOut);
				if (MxGetted != null) MxGetted(this, mx);
				// 11004 is Winsock's "valid name, no data of the requested type".
				if (mx.SmtpHosts.Count == 0)
					throw new SmtpFailure(11004, errorStr);
				StreamReader reader = null;
				foreach (string host in mx.SmtpHosts)
				{
					ConnectedToSmtpEventArg con = new ConnectedToSmtpEventArg();
					con.TaskId = job.Id;
					try
					{
						client = Open(host, task);
						reader = new StreamReader(client.GetStream(), Encoding.ASCII);
						Expect(Reply(reader, log), 220);
						con.Description = "Connected to SMTP server " + host;
					}
					catch (Exception e)
					{
						if (client != null) client.Close();
						client = null;
						failure = ErrorOf(e);
						con.Description = "Cannot connect to SMTP server " + host + ": " + failure.ErrorMessage;
					}
					if (ConnectedToSmtp != null) ConnectedToSmtp(this, con);
					if (client != null) break;
				}
				if (client == null)
					throw new SmtpFailure(failure.ErrorCode, failure.ErrorMessage);
				failure = null;
				Stream stream = client.GetStream();
				Expect(Command(stream, reader, log, "HELO " + task.AgentsDomain), 250);
				Expect(Command(stream, reader, log, "MAIL FROM:<" + task.From + ">"), 250);
				foreach (string rcpt in task.RCPT)
					replies.Add(Command(stream, reader, log, "RCPT TO:<" + rcpt + ">"));
				Command(stream, reader, log, "QUIT");
			}
			catch (Exception e)
			{
				// A failure after the RCPT replies (at QUIT) leaves their results standing.
				if (replies.Count < task.RCPT.Length)
					failure = ErrorOf(e);
			}
			finally
			{
				if (client != null) client.Close();
			}
			for (int i = 0; i < task.RCPT.Length; i++)
			{
				SMTPMessageInfo mes = (SMTPMessageInfo)job.Info._listOfMesInfo[0];
				string reply = failure == null ? (string)replies[i] : null;
				int code = reply == null ? failure.ErrorCode : int.Parse(reply.Substring(0, 3));
				mes.Succeed = code == 250 || code == 251;
				mes.ErrorInfo.ErrorCode = mes.Succeed ? 0 : code;
				mes.ErrorInfo.ErrorMessage = mes.Succeed ? "" : reply == null ? failure.ErrorMessage : reply;
				mes.sessionLog = log.ToString();
				if (MessageSended != null) MessageSended(this, mes);
				lock (sync) job.Info._listOfMesInfo.RemoveAt(0);
			}
			if (TaskCompleted != null) TaskCompleted(this, job.Info);
			lock (stopSync)
			{
				bool stopping;
				lock (sync)
				{
					running.Remove(job);
					stopping = stopLeft > 0;
					if (stopping) stopLeft--;
				}
				if (stopping && StopPrgs != null) StopPrgs(this, EventArgs.Empty);
				if (stopping && stopLeft == 0 && StopCompleted != null) StopCompleted(this, EventArgs.Empty);
			}
			Pump();
		}

		/// <summary>Connects to port 25 of host, through the task's SOCKS5 proxy when it names one.</summary>
		private static TcpClient Open(string host, SMTPMailingTask task)
		{
			string target = host;
			int port = 25;
			if (task.Server != null && task.Server != "")
			{
				target = task.Server.Substring(0, task.Server.LastIndexOf(':'));
				port = int.Parse(task.Server.Substring(task.Server.LastIndexOf(':') + 1));
			}
			TcpClient client = new TcpClient();
			if (task.Timeout > 0)
				client.ReceiveTimeout = client.SendTimeout = task.Timeout;
			IAsyncResult connecting = client.BeginConnect(target, port, null, null);
			if (!connecting.AsyncWaitHandle.WaitOne(task.Timeout > 0 ? task.Timeout : System.Threading.Timeout.Infinite))
			{
				client.Close();
				throw new SmtpFailure(10060, "Connection to " + target + " timed out");
			}
			client.EndConnect(connecting);
			if (target != host)
			{
				try { Socks5(client.GetStream(), host, task.Login, task.Password); }
				catch { client.Close(); throw; }
			}
			return client;
		}

		/// <summary>RFC 1928 CONNECT to host:25, with RFC 1929 user/password when login is set.</summary>
		private static void Socks5(Stream s, string host, string login, string password)
		{
			bool auth = login != null && login != "";
			Send(s, auth ? new byte[] { 5, 2, 0, 2 } : new byte[] { 5, 1, 0 });
			byte[] answer = Receive(s, 2);
			if (answer[1] == 2 && auth)
			{
				byte[] user = Encoding.ASCII.GetBytes(login), pass = Encoding.ASCII.GetBytes(password ?? "");
				MemoryStream m = new MemoryStream();
				m.WriteByte(1); m.WriteByte((byte)user.Length); m.Write(user, 0, user.Length);
				m.WriteByte((byte)pass.Length); m.Write(pass, 0, pass.Length);
				Send(s, m.ToArray());
				if (Receive(s, 2)[1] != 0)
					throw new SmtpFailure(10061, "The SOCKS5 proxy refused the user name or password");
			}
			else if (answer[1] != 0)
				throw new SmtpFailure(10061, "The SOCKS5 proxy accepts none of the offered authentication methods");
			byte[] name = Encoding.ASCII.GetBytes(host);
			MemoryStream req = new MemoryStream();
			req.Write(new byte[] { 5, 1, 0, 3, (byte)name.Length }, 0, 5);
			req.Write(name, 0, name.Length);
			req.Write(new byte[] { 0, 25 }, 0, 2);
			Send(s, req.ToArray());
			byte[] head = Receive(s, 4);
			if (head[1] != 0)
				throw new SmtpFailure(head[1] == 6 ? 10060 : 10061, "The SOCKS5 proxy could not connect to " + host + " (reply " + head[1] + ")");
			Receive(s, (head[3] == 1 ? 4 : head[3] == 4 ? 16 : Receive(s, 1)[0]) + 2);
		}

		private static void Send(Stream s, byte[] data)
		{
			s.Write(data, 0, data.Length);
		}

		private static byte[] Receive(Stream s, int count)
		{
			byte[] data = new byte[count];
			for (int got = 0, n; got < count; got += n)
				if ((n = s.Read(data, got, count - got)) == 0)
					throw new SmtpFailure(10054, "The connection was closed");
			return data;
		}

		/// <summary>Sends one command line and returns the reply, both written to the log.</summary>
		private static string Command(Stream s, StreamReader reader, StringBuilder log, string line)
		{
			log.Append(">> " + line + "\r\n");
			Send(s, Encoding.ASCII.GetBytes(line + "\r\n"));
			return Reply(reader, log);
		}

		/// <summary>Reads a reply, all its lines ("250-..." continue it), each ending in CR LF.</summary>
		private static string Reply(StreamReader reader, StringBuilder log)
		{
			string reply = "", line;
			int code;
			do
			{
				line = reader.ReadLine();
				if (line == null)
					throw new SmtpFailure(10054, "The SMTP server closed the connection");
				if (line.Length < 3 || !int.TryParse(line.Substring(0, 3), out code))
					throw new SmtpFailure(0, "Not an SMTP reply: " + line);
				reply += line + "\r\n";
				log.Append("<< " + line + "\r\n");
			} while (line.Length > 3 && line[3] == '-');
			return reply;
		}

		private static void Expect(string reply, int code)
		{
			if (!reply.StartsWith(code.ToString()))
				throw new SmtpFailure(int.Parse(reply.Substring(0, 3)), reply);
		}

		private static SMTPErrorInfo ErrorOf(Exception e)
		{
			SMTPErrorInfo error = new SMTPErrorInfo();
			SocketException socket = (e as SocketException) ?? (e.InnerException as SocketException);
			error.ErrorCode = e is SmtpFailure ? ((SmtpFailure)e).Code : socket != null ? (int)socket.SocketErrorCode : 0;
			// A receive timeout shows as "would block" on some systems.
			if (error.ErrorCode == (int)SocketError.WouldBlock)
				error.ErrorCode = (int)SocketError.TimedOut;
			error.ErrorMessage = socket != null && !(e is SmtpFailure) ? socket.Message : e.Message;
			return error;
		}

		private class SmtpFailure : Exception
		{
			public int Code;
			public SmtpFailure(int code, string message) : base(message) { Code = code; }
		}
	}
}
