/*
 * Parses leading "-x value" pairs from an argument array against a string of allowed option
 * letters, and keeps the remaining arguments. Parsing happens once, in the constructor.
 */
using System;
using System.Collections;

namespace FaceIcon
{
	public class Getopt
	{
		public Getopt(string ostring, string[] args)
		{
			this.optionString = ostring;
			this.arguments = args;
			this.options = new System.Collections.Hashtable();
			this.Parse();
		}
		public string[] Remains()
		{
			return	this.remains;
		}
		public string Get(char c)
		{
			// Returns null when the option was not given.
			return (string)this.options[c];
		}
		private void Parse()
		{
			// Options are consumed in pairs. For example, {"-t","bob","a.txt"} stores t=bob, then
			// stops because no pair remains, leaving {"a.txt"}. A final lone "-x" also stays in
			// the remaining arguments.
			int index=0;
			//parse options
			for(index=0 ; this.arguments.Length > (index+1); index+=2)
			{
				string str = this.arguments[index]; 
				if(str.Length < 2 || str[0] != '-')
					break;
				string arg = this.arguments[index+1];
				char option = str[1];
				// An unknown letter stops parsing, and that argument and everything after it
				// become the remaining arguments.
				if(this.optionString.LastIndexOf(option) < 0)
				{
					Console.WriteLine("illegal option -- {0}",option);
					break;
				}
				// Hashtable.Add throws if the same letter is given twice.
				this.options.Add(option,arg);
			}
			//parse remains
			this.remains = new string[this.arguments.Length-index];
			for(int i=0 ; i<this.remains.Length ; i++)
			{
				this.remains[i]= this.arguments[index+i];
			}
		}
		private string optionString;
		private string[] arguments;
		private string[] remains;
		private Hashtable options;
	}
}
