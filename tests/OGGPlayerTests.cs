/*
 * Tests OGGPlayer against tone.ogg in the working directory, covering properties, playing to the
 * end, pause and resume, cancel, and result codes for missing or non-Ogg input. Every test drives
 * the same static player, so each starts with its own open call.
 */
using System.IO;
using System.Threading;
using Xunit;

namespace MinoNix
{
	public class OGGPlayerTests
	{
		/// <summary>
		/// Polls canplay every 100 ms for at most 100 rounds, so a test waits up to about 10
		/// seconds for playback to end.
		/// </summary>
		static void waitend()
		{
			for(int i=0;i<100&&OGGPlayer.canplay()==1;i++) Thread.Sleep(100);
		}

		[Fact]
		public void playstoendwithproperties()
		{
			OGGPlayer.open("tone.ogg");
			Assert.Equal(0,OGGPlayer.intreturn());
			Assert.Equal(1,OGGPlayer.canplay());
			Assert.Equal(8000,OGGPlayer.samplerate());
			Assert.Equal(1,OGGPlayer.intchannels());
			Assert.Equal(22400,OGGPlayer.bitrate());
			Assert.Equal(2,OGGPlayer.getseconds());
			Assert.Equal("00:02",OGGPlayer.getsecondsstring());
			Assert.Equal("Xiph.Org libVorbis I 20200704 (Reducing Environment)",OGGPlayer.intvendor());
			Thread.Sleep(1000);
			Assert.Equal(1,OGGPlayer.canplay());
			waitend();
			Assert.Equal(0,OGGPlayer.canplay());
			Assert.Equal(OGGPlayer.getseconds(),OGGPlayer.gettime());
		}

		[Fact]
		public void pausesandresumes()
		{
			OGGPlayer.open("tone.ogg");
			OGGPlayer.pause();
			// A sleep longer than one second means a gettime still at 0 shows the pause held the
			// clock.
			Thread.Sleep(1200);
			Assert.Equal(0,OGGPlayer.gettime());
			Assert.Equal(1,OGGPlayer.canplay());
			OGGPlayer.resume();
			waitend();
			Assert.Equal(OGGPlayer.getseconds(),OGGPlayer.gettime());
		}

		[Fact]
		public void cancelstops()
		{
			OGGPlayer.open("tone.ogg");
			OGGPlayer.cancel();
			Assert.Equal(0,OGGPlayer.canplay());
			Assert.True(OGGPlayer.gettime()<OGGPlayer.getseconds());
		}

		[Fact]
		public void reportserrors()
		{
			OGGPlayer.open("missing.ogg");
			Assert.Equal(10,OGGPlayer.intreturn());
			Assert.Equal("Cannot open media file",OGGPlayer.getlasterrordescription(OGGPlayer.intreturn()));
			Assert.Equal(0,OGGPlayer.canplay());
			string text=Path.GetTempFileName();
			File.WriteAllText(text,"not ogg");
			OGGPlayer.open(text);
			Assert.Equal(3,OGGPlayer.intreturn());
			Assert.Equal(0,OGGPlayer.canplay());
		}
	}
}
