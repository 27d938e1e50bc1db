/*
 * Opens the Ogg file named by the first argument and prints its stream details, or prints the
 * error description for a nonzero result code, then prints the play time every second while
 * canplay returns 1.
 */
using System;
using System.Threading;

namespace MinoNix
{
	class Example
	{
		static int Main(string[] args)
		{
			if(args.Length==0)
			{
				Console.WriteLine("usage: Example FILE.ogg");
				return 1;
			}
			OGGPlayer.open(args[0]);
			// The nonzero code is passed back to getlasterrordescription to get its text.
			if(OGGPlayer.intreturn()!=0)
			{
				Console.WriteLine(OGGPlayer.getlasterrordescription(OGGPlayer.intreturn()));
				return 1;
			}
			Console.WriteLine(OGGPlayer.controlname());
			Console.WriteLine(OGGPlayer.intvendor());
			Console.WriteLine(OGGPlayer.samplerate()+" Hz, "+OGGPlayer.intchannels()+" channels, "+OGGPlayer.bitrate()+" bit/s");
			Console.WriteLine(OGGPlayer.getsecondsstring());
			while(OGGPlayer.canplay()==1)
			{
				Thread.Sleep(1000);
				Console.WriteLine(OGGPlayer.gettimestring());
			}
			return 0;
		}
	}
}
