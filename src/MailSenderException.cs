/*
 * Thrown without a message by MailSender.SendCommand on an unexpected reply code.
 */
using System;
class MailSenderException:Exception{
	public MailSenderException(){}
}
