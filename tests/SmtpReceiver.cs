/*
 * Runs a fake SMTP server for tests: the constructor starts listening and a background thread
 * accepts connections one at a time, serving each to its end before taking the next. Serve answers
 * each command with a fixed reply and stores the body sent after DATA in Messages, which the test
 * thread reads. Dispose stops the listener, which ends that thread. Subject pulls the subject
 * header out of a stored message.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;

namespace FaceIcon.Tests
{
	// A small SMTP server on 127.0.0.1:25, where SmtpMail always sends. It keeps each message
	// it receives, or with Refuse set answers every MAIL FROM with 550.
	class SmtpReceiver : IDisposable
	{
		/// <summary>
		/// Port 25 is fixed, so Start throws if another listener already holds it.
		/// </summary>
		TcpListener listener = new TcpListener(IPAddress.Loopback, 25);
		public List<string> Messages = new List<string>();
		public bool Refuse;

		public SmtpReceiver()
		{
			listener.Start();
			Thread thread = new Thread(Run);
			thread.IsBackground = true;
			thread.Start();
		}

		void Run()
		{
			try {
				while (true) {
					// A client that never closes or sends QUIT blocks every later client.
					using (TcpClient client = listener.AcceptTcpClient())
						Serve(client.GetStream());
				}
			} catch (SocketException) {
			} catch (ObjectDisposedException) {
			}
		}

		void Serve(NetworkStream stream)
		{
			StreamReader reader = new StreamReader(stream, Encoding.UTF8);
			StreamWriter writer = new StreamWriter(stream, Encoding.ASCII);
			writer.NewLine = "\r\n";
			writer.AutoFlush = true;
			writer.WriteLine("220 localhost");
			string line;
			// ReadLine returns null once the client closes the connection, which ends the session
			// without a 221 reply.
			while ((line = reader.ReadLine()) != null) {
				// Upper-casing makes commands match in any case; for example, "quit" ends the
				// session.
				string command = line.ToUpperInvariant();
				if (command.StartsWith("QUIT")) {
					writer.WriteLine("221 bye");
					return;
				} else if (command.StartsWith("MAIL") && Refuse) {
					writer.WriteLine("550 refused");
				} else if (command.StartsWith("DATA")) {
					writer.WriteLine("354 end with .");
					StringBuilder message = new StringBuilder();
					// The body ends at a line holding only "." and its lines are joined with "\n"
					// rather than CRLF.
					while ((line = reader.ReadLine()) != ".")
						message.Append(line).Append("\n");
					// Other threads read this list, so additions happen under a lock on it.
					lock (Messages)
						Messages.Add(message.ToString());
					writer.WriteLine("250 ok");
				} else {
					writer.WriteLine("250 ok");
				}
			}
		}

		// The subject of a received message, decoded where it is base64 UTF-8.
		public static string Subject(string message)
		{
			// The pattern only matches "utf-8" in lower case; with no Subject line both groups
			// fail and an empty string is returned.
			Match subject = Regex.Match(message, "^Subject: (=\\?utf-8\\?B\\?(.*)\\?=|.*)$", RegexOptions.Multiline);
			if (subject.Groups[2].Success)
				return Encoding.UTF8.GetString(Convert.FromBase64String(subject.Groups[2].Value));
			return subject.Groups[1].Value;
		}

		public void Dispose()
		{
			// Stopping makes the blocked AcceptTcpClient throw, and Run's catch blocks let the
			// thread end.
			listener.Stop();
		}
	}
}
