/*
 * Builds mail header text from a System.Web.Mail MailMessage, and provides helpers for a
 * plain-text SMTP exchange over a TcpClient. Send passes the message to EncodeMail, which returns
 * the header lines from GenerateHeader, and shows that text in a message box. GenerateHeader gets
 * its Content-Type and Subject values from ContentType and Subject, and ends every line with CRLF.
 * SendCommand uses Print to write ASCII to a network stream, then checks the three-digit reply
 * code.
 */
using System;
using System.Net.Sockets;
using System.Text;
using System.Windows.Forms;
using System.Web.Mail;

namespace FaceIcon{
	public class MailSender{
		string hostName;	// SMTPサーバのホスト名
		int portNumber=25;	// SMTPサービスに使用するポート

		public MailSender(string hostName){
			this.hostName=hostName;
		}
		/// <summary>
		/// Builds the header text and shows it in a message box; no connection to hostName is
		/// opened here.
		/// </summary>
		public void Send(MailMessage mail){
			string message=EncodeMail(mail);

			MessageBox.Show(message);
		}
		/// <summary>
		/// With no attachments, the body encoding's BodyName is the charset of the plain text type.
		/// Any attachment gives the multipart value, with its boundary, instead.
		/// </summary>
		string ContentType(MailMessage mail){
			if(mail.Attachments.Count==0)
				return "text/plain; charset="+mail.BodyEncoding.BodyName;
			else
				return "Multipart/Mixed;\r\n    boundary=\"--xxx--\"";
		}
		string Subject(MailMessage mail){
			Encoding defaultEncoding=Encoding.Default;
			// The target encoding is looked up by the default encoding's BodyName, so the bytes
			// are converted into that encoding before being Base64-encoded.
			Encoding jis=Encoding.GetEncoding(defaultEncoding.BodyName);
			byte[] convertedSubject=Encoding.Convert(defaultEncoding,jis,defaultEncoding.GetBytes(mail.Subject));
			// MIME encoded-word form "=?charset?B?data?=". For example, with charset X and bytes
			// whose Base64 is "QUJD", the result is "=?X?B?QUJD?=".
			string subject="=?"+jis.BodyName+"?B?"+Convert.ToBase64String(convertedSubject)+"?=";
			return subject;
		}
		/// <summary>
		/// Each byte is written as lowercase hex with no zero padding and is followed by a space:
		/// {0x0A,0xFF} gives "a ff ".
		/// </summary>
		string ToHex(byte[] data){
			string message="";
			for(int i=0;i<data.Length;++i){
				message=message+data[i].ToString("x")+" ";
			}

			return message;
		}
		string EncodeMail(MailMessage mail){
			string message="";

			message+=GenerateHeader(mail);
		
			return message;
		}
		string GenerateHeader(MailMessage mail){
			string message="";
			message=message+"To: "+mail.To+"\r\n";
			message=message+"From: "+mail.From+"\r\n";
			message=message+"Content-Type: "+ContentType(mail)+"\r\n";
			message=message+"Subject: "+Subject(mail)+"\r\n";
			message+="Mime-Version: 1.0\r\n";
			message+="Content-Transfer-Encoding: 7bit\r\n";
			return message;
		}
		void Print(NetworkStream stream,string s){
			byte[] data=System.Text.Encoding.ASCII.GetBytes(s);
			stream.Write(data,0,data.Length);
		}
		/// <summary>
		/// A null command sends nothing and only reads a reply, which suits a server greeting. One
		/// Read fills at most one buffer, and the first three ASCII characters are parsed as the
		/// reply code. Int32.Parse throws FormatException if they are not digits, and a code other
		/// than the expected one throws MailSenderException.
		/// </summary>
		string SendCommand(TcpClient client,NetworkStream stream,string command,int code){
			if(command!=null)
				Print(stream,command+"\r\n");
			int bufferLength=client.ReceiveBufferSize;
			byte[] receivedData=new byte[bufferLength];
			
			stream.Read(receivedData,0,bufferLength);
			string receivedMessage=System.Text.Encoding.ASCII.GetString(receivedData);
			int receivedCode=Int32.Parse(System.Text.Encoding.ASCII.GetString(receivedData,0,3));
			if(code==receivedCode)
				return receivedMessage;
			else
				throw new MailSenderException();
		}
	}
}
