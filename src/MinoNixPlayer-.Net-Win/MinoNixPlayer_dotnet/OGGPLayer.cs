/*
 * Wraps a native library that plays Ogg Vorbis audio, exposing static methods that each forward a
 * command name to one exported entry point. Every public method first calls init, which loads the
 * library and resolves the entry point once, caching both in static fields; a failed load sets a
 * flag so later calls give up at once. Commands go through CallWindowProc, with the entry point
 * address as the procedure and the command name in the window-handle slot. Integer results come
 * back as its return value, and text results are written into the first StringBuilder buffer.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace MinoNix
{
	public class OGGPlayer
	{
		[DllImport("user32.dll", EntryPoint = "MessageBox", CharSet = CharSet.Auto) ]
		static extern int MessageBox(int hWnd, String text, String caption, int type) ;
		
		[DllImport("kernel32.dll")]
		private static extern int GetProcAddress(int hModule, string lpProcName);
		
		[DllImport("kernel32.dll")]
		private static extern int FreeLibrary(int hLibModule);
		
		[DllImport("kernel32.dll")]
		private static extern int LoadLibraryA(string lpLibFileName);
		
		[DllImport("user32.dll", EntryPoint = "CallWindowProc")]
		private static extern int CallWindowProcint(int lpPrevWndFunc,   int Hwnd,  int msg, int wParam, int lParam);

		[DllImport("user32.dll", EntryPoint = "CallWindowProc")]
		private static extern int CallWindowProcString(int lpPrevWndFunc, string Hwnd, string msg, string wParam, string lParam);

		[DllImport("user32.dll", EntryPoint = "CallWindowProc")]
		private static extern int CallWindowProcStringBuilder(int lpPrevWndFunc, string Hwnd, StringBuilder msg, StringBuilder wParam, StringBuilder lParam);

		/// <summary>
		/// Module handle from LoadLibraryA; zero means not loaded, and a nonzero value lets init
		/// return early.
		/// </summary>
		static int dllvalue=0;
		/// <summary>
		/// Set to 1 after a load or lookup failure so init reports failure without retrying or
		/// showing the message box again.
		/// </summary>
		static int nomore =0;
		/// <summary>
		/// Address of the exported entry point, passed to CallWindowProc as the procedure to call.
		/// </summary>
		static int dllfunction=0;

		static int init()
		{
			// Returns 3 once a previous failure has been recorded, so the error box appears only
			// once.
			if(nomore!=0)return 3;
			// Already loaded: the cached handles are reused and no further lookup happens.
			if(dllvalue!=0) return 0;
			dllvalue=LoadLibraryA("minonixplayer.dll");
			// Returns 2 when the library cannot be loaded; 4 below means the entry point is
			// missing.
			if(dllvalue==0) {MessageBox(0,"Unable to load the required DLL minonixplayer.dll ","DLL Error" ,0); nomore=1;return 2;}
			dllfunction=GetProcAddress(dllvalue,"interface1");
			if(dllfunction==0)		{MessageBox(0,"Unable to load the required function in the DLL minonixplayer.dll ","DLL Error" ,0);
				nomore=1;return 4;}

			return 0;
			}

		static int deinit()
		{
			// Returns 1 when nothing is loaded and 2 when FreeLibrary fails, keeping the handle;
			// on success the handle is cleared so the next init reloads. The failure flag is not
			// reset here.
			if(dllvalue==0) return 1;
			int r=FreeLibrary(dllvalue);
			if(r==0) {return 2;}
			dllvalue=0;
			return 0;
		}
				
		
        public static int open(string filename)
        {
            // Any nonzero init result (2, 3 or 4) is reported to callers as 1.
            if (init() != 0) return 1;

            // Three 300-character buffers; the first carries the file name in, and the other two
            // are passed to fill the remaining argument slots.
            var caller = new StringBuilder(300);
            var callmenow = new StringBuilder(300);
            var callback = new StringBuilder(300);
            caller.Append(filename);
				
            // Stops whatever is currently playing before opening the new file.
            OGGPlayer.cancel();
            // The return value is ignored, so open reports 0 whenever the library is available.
            CallWindowProcStringBuilder(dllfunction, "openogg", caller, callmenow, callback);
            return 0;
        }
		
		public static int pause()
		{
			if(init()!=0) return 1;
			CallWindowProcString(dllfunction,"pause"," "," "," ");
			return 0;
		}

        public static int resume()
		{
			if(init()!=0) return 1;
			CallWindowProcString(dllfunction,"resume"," "," "," ");
			return 0;
		}
		
        public static int cancel()
		{
			if(init()!=0) return 1;
			CallWindowProcString(dllfunction,"cancel"," "," "," ");
			return 0;
		}
		
        public static int intreturn()
		{
			if(init()!=0) return 1;
			// The native return value is passed through unchanged; init failure returns 1.
			return CallWindowProcString(dllfunction,"intreturn"," "," "," ");
		}
		
		public static int samplerate()
		{
			if(init()!=0) return 1;
			return CallWindowProcString(dllfunction,"samplerate"," "," "," ");
		}
		
		public static int bitrate()
		{
			if(init()!=0) return 1;
			return CallWindowProcString(dllfunction,"bitrate"," "," "," ");
		}
		
		public static int intchannels()
		{
			if(init()!=0) return 1;
			return CallWindowProcString(dllfunction,"intchannels"," "," "," ");
		}
		
		public static int intversion()
		{
			if(init()!=0) return 1;
			return CallWindowProcString(dllfunction,"intversion"," "," "," ");
		}
		
		public static string intvendor()
		{
			// A single space, not an empty string, is returned when the library is unavailable.
			if(init()!=0) return " ";
            StringBuilder caller = new StringBuilder(300);
            StringBuilder callmenow = new StringBuilder(300);
            StringBuilder callback = new StringBuilder(300);
			
			
			// The native side writes the vendor text into the first buffer, which is read back
			// below.
			CallWindowProcStringBuilder(dllfunction,"intvendor",caller,callmenow,callback);
			return caller.ToString();
		}
		
	
		public static int canplay()
		{
			if(init()!=0) return 1;
			// Forwards the "flagdewave" command rather than one named after this method.
			return CallWindowProcString(dllfunction,"flagdewave"," "," "," ");
		}
		
	
		public static int gettime()
		{
			if(init()!=0) return 1;
			return CallWindowProcString(dllfunction,"gettime"," "," "," ");
		}

        public static string gettimestring()
        {
            if (init() != 0) return " ";
            var caller = new StringBuilder(300);
            var callmenow = new StringBuilder(300);
            var callback = new StringBuilder(300);
            CallWindowProcStringBuilder(dllfunction,"gettimestring",caller,callmenow,callback);
            return caller.ToString();
        }

        public static string getsecondsstring()
        {
            if (init() != 0) return " ";
            var caller = new StringBuilder(300);
            var callmenow = new StringBuilder(300);
            var callback = new StringBuilder(300);
            CallWindowProcStringBuilder(dllfunction, "getsecondsstring", caller, callmenow, callback);
            return caller.ToString();
        }

        public static int getseconds()
		{
			if(init()!=0) return 1;
			return CallWindowProcString(dllfunction,"getseconds"," "," "," ");
		}

        public static string getlasterrordescription(int errorcode)
        {
            // Maps numeric codes to text, for example 3 gives the not-an-Ogg-bitstream message;
            // codes 1 and anything above 10 fall to the default.
            switch(errorcode)
            {
                case 0: return "No error";
                case 10: return "Cannot open media file";
                case 9: return "No valid devices in the system";
                case 3: return "Input does not appear to be an Ogg bitstream";
                case 4: return "Error reading first page of Ogg bitstream data";
                case 5: return "Error reading initial header packet.";
                case 6: return "This Ogg bitstream does not contain Vorbis";
                case 7: return "Corrupt secondary header.";
                case 8: return "End of file before finding all Vorbis headers!";
                case 2: return "Error opening waveout";
                default: return "Unexpected error ";
            }
        }

        /// <summary>
        /// Returns a fixed display name that includes a version number.
        /// </summary>
        public static string controlname() { return "BELTARIA OGG Vorbis Player .Net 1.3.0";}


		


	}
}
