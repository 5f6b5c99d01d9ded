/*
 * Drives a batch check of email addresses through the SMTP mailer returned by
 * SMTPMailer.GetInstance. Start launches a worker thread that walks the list view, marks addresses
 * the corrector rejects as bad syntax, and queues one single-recipient task for each other address
 * while throttling on the mailer's counts. The mailer reports on its own threads. Each report is
 * handed to the window's thread, matched to its queued item by TaskIndex, and turned into a
 * result, comment, log text and counter change through ChangeStatus. Stop drops all queued work
 * and shows a progress form until the stop finishes; mailer events drive the form on Windows 2000
 * or later, and ProgressForm drives it otherwise.
 */
using System;
using System.Collections;
namespace FastMailVerifier
{
	using System;
	using System.Net.Sockets;
	using System.Net;
	using System.Net.NetworkInformation;
	using System.Threading;
	using System.Collections;
	using LNetwork.SMTP;
	using LNetwork.Cryptography;
	using System.Windows.Forms;
	using Microsoft.VisualBasic;


	/// <summary>
	/// Holds one verification run's state and subscribes to the mailer from GetInstance, so reports
	/// for every task this instance queues come back here.
	/// </summary>
	public class Conveyer
	{
		private LNetwork.SMTP.SMTPMailer mailer;
		public VerifierSettings settings;
		EmailAddress.Corrector corrector;
		/// <summary>
		/// Handler delegates are kept in fields so the finalizer removes the same instances it
		/// added, and so OnWindowThread can re-invoke them on the window's thread.
		/// </summary>
		LNetwork.SMTP.SMTPTaskCompletedHandler TaskCompletedHandler;
		LNetwork.SMTP.SMTPMessageSendedHandler MessageSendedHandler;
		LNetwork.SMTP.MxGettedEventHandler MxGettedHandler;
		LNetwork.SMTP.ConnectedToSmtpEventHandler	ConnectedToSmtpHandler;
		private ArrayList	threads;
		/// <summary>
		/// Index of the item the worker loop is on; it indexes the selected items or all items,
		/// depending on ItemType.
		/// </summary>
		private int cursor;
		private ConvStatus status;
		/// <summary>
		/// Running tallies per result group, kept by ChangeStatus; Unverified items count in none
		/// of them.
		/// </summary>
		public int Good;
		public int Bad, Broken, Unknown;
		public ArrayList DataList;
		/// <summary>
		/// Chooses which items Running checks: Selected walks the selection, and any other value
		/// filters all items by their current Result.
		/// </summary>
		public ItemTypeEnum ItemType;
		private bool PoolZero;
		/// <summary>
		/// Items queued with the mailer that have not yet had a final report. It is guarded by its
		/// SyncRoot because the worker, StopProgress and the report handlers use it from different
		/// threads.
		/// </summary>
		private ArrayList taskList;  
		private System.Timers.Timer timer;
		OpenPrgs prgs;
		public int Cursor
		{
			get
			{
				return cursor;
			}
		}
		public ConvStatus Status
		{
			get
			{
				return status;
			}
		}
		/// <summary>
		/// Set once the stop has finished. It is read and written under the Completed lock so Stop
		/// never shows the progress form after it has been closed.
		/// </summary>
		public bool StopComplet;
		public ListView OutputList;
		public string str;
		public IWin32Window hWnd;
		private int Pool;
		/// <summary>
		/// Used only as a lock object; its string value plays no part.
		/// </summary>
		public object Completed = "Completed";
        

        /// <summary>
        /// .ctor
        /// </summary>
        /// <param name="settings">Verification process settings</param>
        public Conveyer(VerifierSettings settings)
        {
            this.settings = settings;
            status = ConvStatus.Stoped;
            mailer = LNetwork.SMTP.SMTPMailer.GetInstance();

            TaskCompletedHandler = new LNetwork.SMTP.SMTPTaskCompletedHandler
                (OnTaskCompleted);
            MessageSendedHandler = new LNetwork.SMTP.SMTPMessageSendedHandler
                (OnMessageSended);
            MxGettedHandler = new LNetwork.SMTP.MxGettedEventHandler
                (OnMxGetted);
            ConnectedToSmtpHandler = new LNetwork.SMTP.ConnectedToSmtpEventHandler
                (OnConnected);
            mailer.TaskCompleted += TaskCompletedHandler;
            mailer.MessageSended += MessageSendedHandler;
            mailer.MxGetted += MxGettedHandler;
            mailer.ConnectedToSmtp += ConnectedToSmtpHandler;

            // The stop-progress events drive the progress form only on Windows 2000 or later;
            // older systems use ProgressForm instead.
            if (Environment.OSVersion.Version.Major >= 5)
            {
                mailer.InitStop += this.OnInitStop;
                mailer.StopPrgs += this.OnStopPrgs;
                mailer.StopCompleted += this.OnStopCompleted;
            }

            corrector = new EmailAddress.Corrector();
            timer = new System.Timers.Timer(500);
            taskList = new ArrayList();
        }
		~Conveyer()
		{
			// Unsubscribes the four report handlers from the mailer using the stored delegate
			// instances.
			mailer.TaskCompleted -=TaskCompletedHandler;
			mailer.MessageSended -= MessageSendedHandler;
			mailer.MxGetted -= MxGettedHandler;
			mailer.ConnectedToSmtp -= ConnectedToSmtpHandler;
		}

        /// <summary>
        /// Sets the DNS to use on older Windows versions
        /// </summary>
	 	private void SetDNS()
		{
			// Points both the helper's default DNS and the mailer's static server string at the
			// configured primary DNS.
			SMTPHelper.Dns dns = new SMTPHelper.Dns();
			dns.DefaultDns = this.settings.PrimaryDNS;
			SMTPMailer.ipAddrStr = this.settings.PrimaryDNS;
		}

        /// <summary>
        /// Sets the DNS to use on Windows 2000 or higher
        /// </summary>
        private void SetDNS5()
        {
            // Same as SetDNS, but through the helper used on Windows 2000 and later.
            DNSHelper5.Dns dns = new DNSHelper5.Dns();
            dns.DefaultDns = this.settings.PrimaryDNS;
            SMTPMailer.ipAddrStr = this.settings.PrimaryDNS;
        }

        /// <summary>
        /// Starts the verification process
        /// </summary>
		public void	Start()
		{
            // The mailer's concurrency limit comes from the configured thread count; Running's
            // throttle compares against the same setting.
            mailer.Pool = (int)(settings.ThreadNumber);

            if (Environment.OSVersion.Version.Major < 5)
                this.SetDNS();
            else
                this.SetDNS5();


            // Status becomes Started before the worker starts, because Running returns as soon as
            // it sees Stoped.
            status = ConvStatus.Started;

			ThreadStart st = new ThreadStart(Running);
			Thread thr = new Thread(st);
			thr.Start();
			// Cleared for the new run so that a later Stop shows its progress form.
			this.StopComplet = false;

		}

        /// <summary>
        /// Stops the verification process
        /// </summary>
		private void StopProgress()
		{
			// Runs on its own thread, started by Stop, so dropping the mailer's tasks does not
			// block the caller.
			this.PoolZero = false;
            // stops all SMTP conversation
			mailer.RemoveAllTasks();
			// Under the lock that the reports on the window's thread search it under.
			lock(taskList.SyncRoot) taskList.Clear();
		}

        /// <summary>
        /// Show progress bar
        /// </summary>
		private void ProgressForm()
		{
			// On older Windows the bar is advanced by a loop here instead of by mailer events.
			prgs.LoadPrgs.Minimum = 0;
			prgs.LoadPrgs.Value = 0;
			prgs.LoadPrgs.Maximum = 2000;
			prgs.LoadPrgs.Step = 1;
			
      // Every 50 steps the maximum grows by 50, so the gap stays near 2000: after 50 steps the
      // value is 50 and the maximum is 2050. The loop therefore ends only when mailer.Count
      // reaches 0.
      int i=0;
			while (prgs.LoadPrgs.Value <= prgs.LoadPrgs.Maximum-1)
			{
				prgs.LoadPrgs.Value+=1;
				i++;
				if (i == 50) 
				{
					i = 0;
					prgs.LoadPrgs.Maximum = prgs.LoadPrgs.Maximum + 50;
				}
			
				if (mailer.Count == 0)
					break;
			}

			// Once the mailer is idle, fills the bar to its end.
			while (prgs.LoadPrgs.Value<prgs.LoadPrgs.Maximum)
			{
				prgs.LoadPrgs.Value+=1;
			}
			
			// Closing the form and setting StopComplet under the lock keeps Stop from showing the
			// form after this point.
			lock(Completed)
			{	
				prgs.Close();
				this.StopComplet = true;
			}
			StopEvent();

			if (settings.PlayBell)
				Interaction.Beep();
			
			return;
		}

		/// <summary>
		/// Sets the bar's range to the number of stop steps the mailer announces; each later
		/// OnStopPrgs adds one step.
		/// </summary>
		public void OnInitStop(Object sender,InitStopPrgs initStop)
		{
			if (OnWindowThread(new InitStopEventHandler(OnInitStop), sender, initStop)) return;
			prgs.LoadPrgs.Maximum = initStop.Count;
		}

		public void OnStopPrgs(Object sender,EventArgs e)
		{
			if (OnWindowThread(new EventHandler(OnStopPrgs), sender, e)) return;
			// Capped at the maximum so extra progress reports cannot push Value out of range.
			if (prgs.LoadPrgs.Value < prgs.LoadPrgs.Maximum)
				prgs.LoadPrgs.Value += 1;
		}

		/// <summary>
		/// Final stop report on Windows 2000 or later: marks the stop complete, closes the form,
		/// raises StopEvent and beeps if PlayBell is set.
		/// </summary>
		public void OnStopCompleted(Object sender,EventArgs e)
		{
			
			lock(Completed)
			{
				this.StopComplet = true;
			}
			// Closed on the window's thread once the lock is left: Stop may hold it while it
			// shows the form there.
			if (!OnWindowThread(new MethodInvoker(prgs.Close))) prgs.Close();
			StopEvent();
			if (settings.PlayBell)
				Interaction.Beep();
		}
		
        /// <summary>
        /// Start the stopping process
        /// </summary>
		public void Stop()
		{
			// Only the first call after a run begins does anything, so repeated calls from the
			// worker and the window are harmless.
			if (status != ConvStatus.Stoped) 
			{
				status = ConvStatus.Stoped;

				// A new form is made for each stop; the stop handlers and ProgressForm work on
				// this field.
				prgs = new OpenPrgs();

				ThreadStart sp = new ThreadStart(StopProgress);
				Thread spp = new Thread(sp);

				spp.Start();

				if (Environment.OSVersion.Version.Major < 5)
				{
					ThreadStart pf = new ThreadStart(ProgressForm);
					Thread pff = new Thread(pf);

					pff.Start();
				}

				// Under the lock, the form is shown only if the stop has not already completed.
				lock(Completed)
				{
					if (!this.StopComplet)
					{
						prgs.CancelBtn.Visible = false;
						prgs.Text = "Stoping verification";
						prgs.TopMost = true;
						// Stop also runs on the Running thread at the end of a run: the form is shown on
						// the window's thread, whose message loop serves it until it is closed.
						((Control)hWnd).Invoke(new MethodInvoker(prgs.Show));
					}
				}
			}
		}

		public	 event OnHandledHandler Handled;
		/// <summary>
		/// Picks the connectivity check by Windows major version, the same split used for the DNS
		/// setup.
		/// </summary>
		private bool InetAvailable()
		{
            if (System.Environment.OSVersion.Version.Major >= 5)
                return this.InetAvailable5();
            else
                return this.InetAvailable4();
		}

        private bool InetAvailable5()
        {
            DNSHelper5.Inet connect = new DNSHelper5.Inet();
            return connect.InetAvailable();
        }

        private bool InetAvailable4()
        {
            return SMTPHelper.Inet.InetAvailable();
        }




        /// <summary>
        /// Runs the process of verification
        /// </summary>
		public void Running()
		{
			// With no connection the run ends before anything is queued, and status and StopEvent
			// return the window to idle.
			if (!InetAvailable())
			{
                System.Windows.Forms.MessageBox.Show(hWnd, "Connection to the Internet missing. Please, connect to the Internet and start again.", "Information",
                    MessageBoxButtons.OK, MessageBoxIcon.Information);
                status = ConvStatus.Stoped;
				StopEvent();
				return;
			}
			if (ItemType == ItemTypeEnum.Selected)
			{
				// Selected mode queues every selected item whatever its current result.
				for (int j=0; j<OutputList.SelectedItems.Count; j++)
				{
					cursor = j;
					// When enabled, a lost connection stops the run, and the status check below
					// then ends the loop.
					if (settings.PauseOnDisconnet)
					{
						if (!InetAvailable() && status != ConvStatus.Stoped)
						{
							System.Windows.Forms.MessageBox.Show(hWnd, "Connection to the Internet is missing! The verification process will be stoped.", "Information",MessageBoxButtons.OK, MessageBoxIcon.Information);
							this.Stop();
						}
					}

					if (status == ConvStatus.Stoped)
					{
						return;
					}
					SMTPMailingTask newTask = new SMTPMailingTask();
					newTask.Body = "";
					newTask.From = settings.MAILFROMAddress;
					string[] newRCPT = new string[1];

					string s = corrector.Correct(((ItemData)OutputList.SelectedItems[j].Tag).Address);
					// An empty corrected string means the address failed the syntax check. The
					// item is marked BadSyntax and skipped, with no task and no Handled call.
					if (s.Equals(""))
					{
						// Items change on the window's thread (Mono's list breaks when another thread changes it).
						((Control)hWnd).Invoke((MethodInvoker)delegate {
						this.ChangeStatus(((ItemData)OutputList.SelectedItems[j].Tag).Result,
							ResultsEnum.BadSyntax);
						((ItemData)OutputList.SelectedItems[j].Tag).Result = ResultsEnum.BadSyntax;
						((ItemData)OutputList.SelectedItems[j].Tag).ResultString = "Bad syntax";
						((ItemData)OutputList.SelectedItems[j].Tag).Log += "Invalid syntax of the email address.";
						((ItemData)OutputList.SelectedItems[j].Tag).Comment = "";
						});

						continue;

					}
						
					((Control)hWnd).Invoke((MethodInvoker)delegate {
					// Invoke waits until the delegate has run, so the captured j still names this
					// item. Resetting the item to Unverified takes it out of its old counter
					// before the new result arrives.
					this.ChangeStatus(((ItemData)OutputList.SelectedItems[j].Tag).Result,
						ResultsEnum.Unverified);
					
					((ItemData)OutputList.SelectedItems[j].Tag).Result = ResultsEnum.Unverified;
					((ItemData)OutputList.SelectedItems[j].Tag).ResultString = "";
					((ItemData)OutputList.SelectedItems[j].Tag).Log += "";
					((ItemData)OutputList.SelectedItems[j].Tag).Comment = "";
					});
					
					// Each task carries exactly one recipient, so each report maps to one item.
					newRCPT[0] = ((ItemData)OutputList.SelectedItems[j].Tag).Address;
					newTask.RCPT = newRCPT;

					newTask.AgentsDomain = this.settings.DomainForHELO;
					// The Timeout setting is scaled by 1000, e.g. 30 becomes 30000.
					newTask.Timeout = this.settings.Timeout*1000;
					// With a proxy, the task's server is set to the proxy's "address:port".
					if (settings.UseProxy)
						newTask.Server = settings.ProxyAddress+":"+settings.ProxyPort;

					if (settings.UseProxyAuthentication)
					{
						
						newTask.Login = settings.ProxyUsername;
						newTask.Password = settings.ProxyPassword;
					}

					// TaskIndex is stored and the item listed under the same lock the report
					// handlers search under, so a fast report cannot miss an item whose index is
					// already set.
					lock(taskList.SyncRoot)
					{
						((ItemData)OutputList.SelectedItems[j].Tag).TaskIndex=mailer.AddMailingTask(newTask);
						taskList.Add(OutputList.SelectedItems[j].Tag);
					}
					

					// Waits while the mailer's active count equals the configured thread count.
					while (PoolCount == settings.ThreadNumber)
					{	
						Thread.Sleep(100);
					}
					// Here Handled is raised once for each queued item.
					Handled(this,new OnHandledArgs(""));
				}
			}
			else
			{
				// Other modes walk all items and check only those whose Result falls in the group
				// ItemType names.
				for (int j=0; j<OutputList.Items.Count; j++)
				{
					cursor = j;
					if (settings.PauseOnDisconnet)
					{
						if (!this.InetAvailable() && this.status != ConvStatus.Stoped)
						{
							System.Windows.Forms.MessageBox.Show(hWnd, "Connection to the Internet is missing! The verification process will be stoped.", "Information",MessageBoxButtons.OK, MessageBoxIcon.Information);
							this.Stop();
						}
					}

					if (status == ConvStatus.Stoped)
					{
						return;
					}
					SMTPMailingTask newTask = new SMTPMailingTask();
					newTask.Body = "";
					newTask.From = settings.MAILFROMAddress;
					string[] newRCPT = new string[1];

					// Bad groups BadSyntax, NoMailbox and noSMTPSrv; Good groups busyMailbox and
					// EddressExists. These are the same groups ChangeStatus counts.
					if (((ItemType == ItemTypeEnum.All)||
						(ItemType==ItemTypeEnum.Unverified &&
						((ItemData)OutputList.Items[j].Tag).Result == ResultsEnum.Unverified)||
						(ItemType==ItemTypeEnum.Bad &&
						(((ItemData)OutputList.Items[j].Tag).Result == ResultsEnum.BadSyntax||
						((ItemData)OutputList.Items[j].Tag).Result == ResultsEnum.NoMailbox||
						((ItemData)OutputList.Items[j].Tag).Result == ResultsEnum.noSMTPSrv))||
						(ItemType==ItemTypeEnum.Broken &&
						((ItemData)OutputList.Items[j].Tag).Result == ResultsEnum.Broken)||
						(ItemType==ItemTypeEnum.Good &&
						(((ItemData)OutputList.Items[j].Tag).Result == ResultsEnum.busyMailbox||
						((ItemData)OutputList.Items[j].Tag).Result == ResultsEnum.EddressExists))||
						(ItemType==ItemTypeEnum.Unknown &&
						((ItemData)OutputList.Items[j].Tag).Result == ResultsEnum.Unknown)))

					{
						string s = corrector.Correct(((ItemData)OutputList.Items[j].Tag).Address);
						if (s.Equals(""))
						{
							((Control)hWnd).Invoke((MethodInvoker)delegate {
							this.ChangeStatus(((ItemData)OutputList.Items[j].Tag).Result,
								ResultsEnum.BadSyntax);
							((ItemData)OutputList.Items[j].Tag).Result = ResultsEnum.BadSyntax;
							((ItemData)OutputList.Items[j].Tag).ResultString = "Bad syntax";
							((ItemData)OutputList.Items[j].Tag).Log += "Invalid syntax of the email address.";
							((ItemData)OutputList.Items[j].Tag).Comment = "";
							});

							continue;

						}
						
						((Control)hWnd).Invoke((MethodInvoker)delegate {
						this.ChangeStatus(((ItemData)OutputList.Items[j].Tag).Result,
							ResultsEnum.Unverified);
					
						((ItemData)OutputList.Items[j].Tag).Result = ResultsEnum.Unverified;
						((ItemData)OutputList.Items[j].Tag).ResultString = "";
						((ItemData)OutputList.Items[j].Tag).Log += "";
						((ItemData)OutputList.Items[j].Tag).Comment = "";
						});
					
						newRCPT[0] = ((ItemData)OutputList.Items[j].Tag).Address;
						newTask.RCPT = newRCPT;

						newTask.AgentsDomain = this.settings.DomainForHELO;
						newTask.Timeout = this.settings.Timeout*1000;
						if (settings.UseProxy)
							newTask.Server = settings.ProxyAddress+":"+settings.ProxyPort;

						if (settings.UseProxyAuthentication)
						{
						
							newTask.Login = settings.ProxyUsername;
							newTask.Password = settings.ProxyPassword;
						}

						lock(taskList.SyncRoot)
						{
							((ItemData)OutputList.Items[j].Tag).TaskIndex=mailer.AddMailingTask(newTask);
							taskList.Add(OutputList.Items[j].Tag);
						}
						// Here the throttle waits while the mailer's total count is at or above
						// the thread count.
						while (mailer.TotalCount >= this.settings.ThreadNumber)
						{	
							Thread.Sleep(100);
						}
					}
					// Raised for every item walked, including ones the filter skipped, but not for
					// ones marked bad syntax.
					Handled(this,new OnHandledArgs(""));
				}
			
			}

			// After queuing, waits until the mailer has no tasks left. It then stops the run
			// unless it was already stopped, so a finished run closes through the same path as a
			// user stop.
			while (mailer.TotalCount != 0)
			{
				Thread.Sleep(100);
			}
			if (this.status != ConvStatus.Stoped)
			{
				this.Stop();
			}
			
		}

        /// <summary>
        /// Number of threads that are processing
        /// </summary>
		public int PoolCount
		{
			// Reads the mailer's active count; the setter changes the mailer's Pool limit instead.
			get
            {
                return mailer.Count;
            }
			set
			{ 
				mailer.Pool = value;
			}
		}

		/// <summary>
		/// Joins the first recipient of each task the mailer still reports, each followed by ";":
		/// two pending tasks give "r1;r2;". Returns an empty string when the mailer reports none.
		/// </summary>
		public string GetLosedAddress()
		{
			string allStr = "";
			SMTPMailingTaskInfo[] taskInfos = mailer.GetMailingStat();
			if (taskInfos != null)
				for (int i=0; i < taskInfos.Length; i++)
				{
					if (taskInfos[i] != null)
					{
						if (taskInfos[i]._listOfMesInfo.Count != 0)
						allStr = allStr + ((SMTPMessageInfo)taskInfos[i]._listOfMesInfo[0]).RCPT + ";";
					}
				}

			return allStr;
		}

		/// <summary>
		/// The mailer reports on its own threads, and Mono's list may only be changed on the
		/// window's thread: the report is handed there. True when it was handed (or the window is
		/// gone).
		/// </summary>
		private bool OnWindowThread(Delegate handler, params object[] args)
		{
			Control window = (Control)hWnd;
			// On the window's thread the caller just carries on. Otherwise the same handler is
			// re-invoked there synchronously, where InvokeRequired is false, and the caller must
			// return.
			if (!window.InvokeRequired) return false;
			// A disposed window drops the report, but true is still returned so the caller does
			// not touch it.
			if (!window.IsDisposed) window.Invoke(handler, args);
			return true;
		}

		public delegate void StopHandler();
		/// <summary>
		/// Raised when a run ends, whether it was stopped, finished its items or found no
		/// connection.
		/// </summary>
		public event StopHandler StopEvent;

		
		/// <summary>
		/// Task completion needs no work here; results arrive per message through OnMessageSended.
		/// </summary>
		void	OnTaskCompleted(object source, LNetwork.SMTP.SMTPMailingTaskInfo _taskInfo)
		{
		}
	
		
		/// <summary>
		/// Метод позволяет клиентскому коду обновить информацию об адресе
		/// </summary>
		/// <param name="res">прежний результат проверки адреса</param>
		/// <param name="res2">новый результат проверки адреса</param>
		public void ChangeStatus(ResultsEnum res, ResultsEnum res2)
		{
			//вычисляем старое значение
			switch(res)
			{
				// The old result's group loses one and the new result's group gains one: Unknown
				// to EddressExists gives Unknown minus 1 and Good plus 1. Unverified is in neither
				// switch, so moving to or from it changes only one counter.
				case ResultsEnum.BadSyntax: Bad--; break;
				case ResultsEnum.NoMailbox: Bad--; break;
				case ResultsEnum.noSMTPSrv:  Bad--; break;
				case ResultsEnum.busyMailbox:  Good--; break;
				case ResultsEnum.EddressExists:  Good--; break;
				case ResultsEnum.Unknown:  Unknown--; break;
				case ResultsEnum.Broken: Broken--; break;
			
			}
			//вычисляем новое значение 
			switch(res2)
			{
				case ResultsEnum.BadSyntax: Bad++; break;
				case ResultsEnum.NoMailbox: Bad++; break;
				case ResultsEnum.noSMTPSrv: Bad++; break;
				case ResultsEnum.busyMailbox: Good++; break;
				case ResultsEnum.EddressExists: Good++; break;
				case ResultsEnum.Unknown: Unknown++; break;
				case ResultsEnum.Broken: Broken++; break;
			}
			
			
		}

        /// <summary>
        /// Handles result of the message sending
        /// </summary>
        /// <param name="source">Sender</param>
        /// <param name="_mesInfo">Result information</param>
		public void	OnMessageSended(object source, LNetwork.SMTP.SMTPMessageInfo _mesInfo)
		{
			// Reruns itself on the window's thread, since it changes list items.
			if (OnWindowThread(MessageSendedHandler, source, _mesInfo)) return;
			// Takes the queued entry whose TaskIndex equals the reported task id; a task this run did
			// not queue (or that a stop dropped) is not reported.
			object sendedItem = null;
			lock(taskList.SyncRoot)
			{
				foreach (object itm in taskList)
				{
					if (((ItemData)itm).TaskIndex == _mesInfo._taskID)
					{
						sendedItem = itm;
						break;
					}
				}
			}
			if (sendedItem == null)
				return;
			{
				// Results are chosen in order: success means the address exists; 550 means no
				// mailbox; 552 means the mailbox exists but its storage is exceeded; code 668, a
				// message containing "668", or code 10060 mean broken; anything else is Unknown.
				if (_mesInfo.Succeed)
				{
					this.ChangeStatus(((ItemData)sendedItem).Result,
						ResultsEnum.EddressExists);
					((ItemData)sendedItem).Result = ResultsEnum.EddressExists;
					((ItemData)sendedItem).ResultString = "Email is ok";
					if (!settings.CommentOff)
						((ItemData)sendedItem).Comment = "Email address is valid";
					if (!settings.LogOff)
						((ItemData)sendedItem).Log += "Verification succeeded and email address is valid\r\n";

				}
				else if (_mesInfo.ErrorInfo.ErrorCode == 550)
				{
					this.ChangeStatus(((ItemData)sendedItem).Result,
						ResultsEnum.NoMailbox);
					((ItemData)sendedItem).Result = ResultsEnum.NoMailbox;
					((ItemData)sendedItem).ResultString = "Email is invalid";
					if (!settings.CommentOff)
						((ItemData)sendedItem).Comment = "The server does not contain specified mailbox";
				
					if (!settings.LogOff)
					{
						string s = _mesInfo.ErrorInfo.ErrorMessage;
						// Drops the error message's final character and turns its line breaks into
						// CRLF before logging.
						s = s.Remove(s.Length-1,1);
						((ItemData)sendedItem).Log += s.Replace("\r", "").Replace("\n", "\r\n") + "\r\n";
					}
				}
				else if (_mesInfo.ErrorInfo.ErrorCode == 552)
				{
					this.ChangeStatus(((ItemData)sendedItem).Result,
						ResultsEnum.busyMailbox);
					((ItemData)sendedItem).Result = ResultsEnum.busyMailbox;
					((ItemData)sendedItem).ResultString = "Mailbox unavailable";
					if (!settings.CommentOff)
						((ItemData)sendedItem).Comment = "The server contain specified mailbox but it is temporarily unavalable.Maibox storage excceded.";
					if (!settings.LogOff)
					{
						string s = _mesInfo.ErrorInfo.ErrorMessage;
						s = s.Remove(s.Length-1,1);
						((ItemData)sendedItem).Log += s.Replace("\n", "\r\n") + "\r\n";
					}
				}
				else if (_mesInfo.ErrorInfo.ErrorCode == 668)
				{
					this.ChangeStatus(((ItemData)sendedItem).Result,
						ResultsEnum.Broken);
					((ItemData)sendedItem).Result = ResultsEnum.Broken;
					((ItemData)sendedItem).ResultString = "Broken by timeout";
					if (!settings.CommentOff)
						((ItemData)sendedItem).Comment = _mesInfo.ErrorInfo.ErrorMessage.Replace("\n", ",").Replace("\r","");

					if (!settings.LogOff)
						((ItemData)sendedItem).Log += "Error " + _mesInfo.ErrorInfo.ErrorCode+ "\r\n" + _mesInfo.ErrorInfo.ErrorMessage.Replace("\n", "\r\n") + "\r\n";
				}
				else if (_mesInfo.ErrorInfo.ErrorMessage.IndexOf("668") != -1)
				{
					this.ChangeStatus(((ItemData)sendedItem).Result,
						ResultsEnum.Broken);
					((ItemData)sendedItem).Result = ResultsEnum.Broken;
					((ItemData)sendedItem).ResultString = "Broken by timeout";
					if (!settings.CommentOff)
						((ItemData)sendedItem).Comment = _mesInfo.ErrorInfo.ErrorMessage.Replace("\n", ",").Replace("\r","");

					if (!settings.LogOff)
						((ItemData)sendedItem).Log += "Error " + _mesInfo.ErrorInfo.ErrorCode+ "\r\n" + _mesInfo.ErrorInfo.ErrorMessage.Replace("\n", "\r\n") + "\r\n";
				}
				else if (_mesInfo.ErrorInfo.ErrorCode == 10060)
				{
					this.ChangeStatus(((ItemData)sendedItem).Result,
						ResultsEnum.Broken);
					((ItemData)sendedItem).Result = ResultsEnum.Broken;
					((ItemData)sendedItem).ResultString = "Broken by timeout";
					if (!settings.CommentOff)
						((ItemData)sendedItem).Comment = _mesInfo.ErrorInfo.ErrorMessage.Replace("\n", ",").Replace("\r","");

					if (!settings.LogOff)
						((ItemData)sendedItem).Log += "Error " + _mesInfo.ErrorInfo.ErrorCode+ "\r\n" + _mesInfo.ErrorInfo.ErrorMessage.Replace("\n", "\r\n") + "\r\n";
				}
				else
				{
					this.ChangeStatus(((ItemData)sendedItem).Result,
						ResultsEnum.Unknown);
					((ItemData)sendedItem).Result = ResultsEnum.Unknown;
					((ItemData)sendedItem).ResultString = "Unknown";
					if (!settings.CommentOff)
						((ItemData)sendedItem).Comment = _mesInfo.ErrorInfo.ErrorMessage.Replace("\n", ",").Replace("\r","");

					if (!settings.LogOff)
						((ItemData)sendedItem).Log += "Error " + _mesInfo.ErrorInfo.ErrorCode+ "\r\n" + _mesInfo.ErrorInfo.ErrorMessage.Replace("\n", "\r\n") + "\r\n";
				}

				// The SMTP session log is appended after the result text for every outcome.
				if (!settings.LogOff)
					((ItemData)sendedItem).Log += _mesInfo.sessionLog;

				// Removing the item ends its matching, so later reports with the same task id are
				// ignored.
				lock(taskList.SyncRoot)
				{
					taskList.Remove(sendedItem);
				}

				// Tells the window to redraw after the item changed.
				SmtpEvent();
			}
		}

        /// <summary>
        /// Modifies comment and Log
        /// </summary>
        /// <param name="source">Sender</param>
        /// <param name="conInfo">Addition info</param>
		public void OnConnected(object source, LNetwork.SMTP.ConnectedToSmtpEventArg conInfo)
		{
			// Intermediate report: the comment and log show the connection step, and a description
			// containing "668" already marks the item Broken. The item stays queued for its final
			// report.
			if (OnWindowThread(ConnectedToSmtpHandler, source, conInfo)) return;
			object sendedItem = null;
			lock(taskList.SyncRoot)
			{
				foreach (object itm in taskList)
				{
					if (((ItemData)itm).TaskIndex == conInfo.TaskId)
					{
						sendedItem = itm;
						break;
					}
				}
			}
			if (sendedItem == null)
				return;
			{
				if (!settings.CommentOff)
					((ItemData)sendedItem).Comment = conInfo.Description;

				if (!settings.LogOff)
				{
					((ItemData)sendedItem).Log += "Try to connect to the SMTP server.\r\n";
					((ItemData)sendedItem).Log += conInfo.Description + "\r\n";
				}

				if (conInfo.Description.IndexOf("668")!=-1)
				{
					this.ChangeStatus(((ItemData)sendedItem).Result,
						ResultsEnum.Broken);
					((ItemData)sendedItem).Result = ResultsEnum.Broken;
					((ItemData)sendedItem).ResultString = "Broken by timeout";
				}
				SmtpEvent();
			}
		}

        /// <summary>
        /// Modifies Log and Comment
        /// </summary>
        /// <param name="source">Sender</param>
        /// <param name="mxInfo">Addition info</param>
		public void OnMxGetted(object source, LNetwork.SMTP.MxGettedEventArg mxInfo)
		{
			// Reruns itself on the window's thread before searching the queued items for this task
			// id.
			if (OnWindowThread(MxGettedHandler, source, mxInfo)) return;
			object sendedItem = null;
			lock(taskList.SyncRoot)
			{
				foreach (object itm in taskList)
				{
					if (((ItemData)itm).TaskIndex == mxInfo.TaskId)
					{
						sendedItem = itm;
						break;
					}
				}
			}
			if (sendedItem == null)
				return;

			// Assigns rather than appends, so the item's log restarts with the server lookup for
			// this run.
			if (!settings.LogOff)
			{
				((ItemData)sendedItem).Log = "Try to get SMTP server address\r\n";
			}
			{
				// Hosts are joined with ";" and the trailing one is cut: hosts mx1 and mx2 become
				// "mx1;mx2". With no hosts, the SMTP field keeps its earlier value.
				if (mxInfo.SmtpHosts.Count != 0)
				{
					string allstr = "";
					foreach (object addr in mxInfo.SmtpHosts)
					{
						allstr = allstr +(string)addr+";";
					}
					allstr = allstr.Remove(allstr.Length-1,1);

					((ItemData)sendedItem).SMTP = allstr;

					if (!settings.LogOff)
					{
						((ItemData)sendedItem).Log += " SMTP Server address: " + allstr + "\r\n";
					}
				}
				SmtpEvent();

			}
		}

		public delegate void SmtpEventHandler();
		/// <summary>
		/// Raised after each handled mailer report so the window can redraw the item.
		/// </summary>
		public event SmtpEventHandler SmtpEvent;

	}
}
