/*
 * Finds VISA instruments, picks a concrete VisaOscilloscope subclass for each one from its *IDN?
 * reply, and configures the chosen scope over a message-based session. refreshScopeList fills a
 * shared static map from address to scope, using USB and GPIB resource patterns plus an optional
 * TCP/IP host. Each instance then opens its own session lazily. Settings persist as key=value text
 * files named after the address, written by save and read back by load. init sends the Config
 * lines, then the scale, offset and bandwidth commands, and reports the applied values through
 * notice.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Reflection;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using NationalInstruments.VisaNS;
using SASEBO_waveform_acquisition.Util;

namespace SASEBO_waveform_acquisition.Oscilloscope
{
    public abstract class VisaOscilloscope : Oscilloscope
    {
        /// <summary>
        /// The session used for every command. It is null until open runs and becomes null again
        /// after close.
        /// </summary>
        protected MessageBasedSession mbs;
        private string id;
        /// <summary>
        /// Static map from VISA address to scope, shared by all callers. refreshScopeList replaces
        /// its contents.
        /// </summary>
        private static Dictionary<string, VisaOscilloscope> list = new Dictionary<string, VisaOscilloscope>();
        /// <summary>
        /// Resource patterns searched on the local VISA resource manager to find USB and GPIB
        /// instruments.
        /// </summary>
        private static string[] visa_expr = { "USB0:?*INSTR", "GPIB[0-9]*::?*INSTR" };

        public static Dictionary<string, VisaOscilloscope> List
        {
            get { return list; }
        }
        public static void refreshScopeList(string host)
        {
            // Existing entries are closed and removed first, so a refresh never keeps a stale
            // session or hits a duplicate key in Add.
            if(list.Count > 0)
                discardScopeList();

            buildScopeList(host);
        }

        private static void buildScopeList(string host)
        {
            foreach(string e in visa_expr)
            {
                // An ArgumentException for one pattern is only logged, and the next pattern is
                // still searched. Any other failure is rethrown as SASEBOException, which stops
                // the build.
                try {
                    foreach(string addr in ResourceManager.GetLocalManager().FindResources(e)) {
                        VisaOscilloscope s = factory(addr);
                        if(s != null)
                            list.Add(addr, s);
                    }
                }catch(ArgumentException ae) {
                    Console.WriteLine(ae.Message +" by "+ e);
                }catch(Exception ie) {
                    throw new SASEBOException(ie.Message);
                }
            }

            {
                // A non-empty host adds one LAN address built from it: host h gives
                // TCPIP0::h::inst0::INSTR.
                if(host.Length > 0)
                {
                    string addr = "TCPIP0::"+ host +"::inst0::INSTR";
                    VisaOscilloscope scope = factory(addr);
                    if(scope != null)
                        list.Add(addr, scope);
                }

                // Reached only when neither the patterns nor the host produced a recognized scope.
                if(list.Count == 0)
                    throw new SASEBOException("Oscilloscope is not ready!");
            }
        }

        /// <summary>
        /// Opens a temporary session with a 2 s timeout and tests each subclass of VisaOscilloscope
        /// in this assembly. The first subclass whose type name occurs in the *IDN? reply is
        /// created with the address as its constructor argument. Returns null if no subclass
        /// matches, if the resource isn't message-based, or if a VisaException occurs.
        /// </summary>
        private static VisaOscilloscope factory(string expr)
        {
            MessageBasedSession mbs = ResourceManager.GetLocalManager().Open(expr) as MessageBasedSession;
            if(mbs != null) {
                mbs.Timeout = 2000;
                try {
                    foreach(System.Type type in Assembly.GetAssembly(typeof(VisaOscilloscope)).GetTypes()) {
                        if(type.IsSubclassOf(typeof(VisaOscilloscope))) {
                            // The identity is queried again for every candidate subclass, not once
                            // per device.
                            string idn = mbs.Query("*IDN?\n");
                            if(idn.IndexOf(type.Name) > -1) {
                                // The subclass needs a constructor that takes the address string.
                                return (VisaOscilloscope)System.Activator.CreateInstance(type, expr);
                            }
                        }
                    }
                }catch(VisaException ve) {
                    Console.WriteLine(ve.Message);
                }finally {
                    // The probe session is always disposed here; the new instance opens its own
                    // session through open.
                    mbs.Dispose();
                    mbs = null;
                }
            }
            return null;
        }

        private static void discardScopeList()
        {
            // Keys are copied first because removing from a Dictionary while enumerating its Keys
            // would invalidate the enumerator.
            string[] key = new string[list.Count];
            list.Keys.CopyTo(key, 0);
            foreach(string k in key) {
                list[k].close();
                list.Remove(k);
            }
        }

        [DefaultValue(""),Description("VISA resource address")]
        public string Addr { get; protected set; }

        [DefaultValue(""), Description("Device info")]
        public override string Id
        {
            get {
                // The identity is read from the device on first access and cached after that.
                if(this.id == null)
                    getId();
                return id;
            }
        }

        [DefaultValue(""), Description("Oscilloscope configuration. You may modify by editing device config file.")]
        public string[] Config { get; set; }

        [DefaultValue(XRanges._1ms), Description("X-axis unit for grid.")]
        public XRanges XRange { get; set; }
        [DefaultValue(YRanges._10mV), Description("Y-axis unit for grid.")]
        public YRanges YRange { get; set; }
        [DefaultValue(0), Description("X-axis offset/delay. The unit is second.")]
        public double XOffset { get; set; }
        [DefaultValue(0), Description("Y-axis offset. Moving direction depends on device's Inverse property. The unit is valtage.")]
        public double YOffset { get; set; }

        [Browsable(false), DefaultValue(0), Description("Min-value of signal by the oscilloscope.")]
        public override int YMin { get; protected set; }
        [Browsable(false), DefaultValue(200), Description("Max-value of signal with the oscilloscope.")]
        public override int YMax { get; protected set; }

        [DefaultValue(50), Description("Wait for arming trigger.")]
        public int Wait { get; set; }
        [DefaultValue(true), Description("Enable BWLimit (BandWidth Limit).")]
        public bool BWLimit { get; set; }

        [Browsable(false), DefaultValue(":TIMebase:OFFSet"), Description("Command to set X-axis offset.")]
        public string TIMEBASE_OFFSET_COMMAND { get; protected set; }
        [Browsable(false), DefaultValue(":TIMebase:SCALe"), Description("Command to set X-axis scale.")]
        public string TIMEBASE_SCALE_COMMAND { get; protected set; }
        [Browsable(false), DefaultValue(":CHANnel1:OFFSet"), Description("Command to set Y-axis offset.")]
        public string CHANNEL_OFFSET_COMMAND { get; protected set; }
        [Browsable(false), DefaultValue(":CHANnel1:SCALe"), Description("Command to set Y-axis scale.")]
        public string CHANNEL_SCALE_COMMAND { get; protected set; }
        [Browsable(false), DefaultValue(":CHANnel1:BWLimit"), Description("Command to set BandWidthLimit.")]
        public string CHANNEL_BWLIMIT_COMMAND { get; protected set; }

        [Browsable(false), DefaultValue(false), Description("Turn the values of waveform into inverse when displaying.")]
        public override bool Inverse { get; protected set; }

        public VisaOscilloscope()
        {
            // Starting values come from the DefaultValue attributes, so each attribute is the one
            // place a default is set. Only XRange, YRange, Inverse and the five command strings
            // are set here. Wait, BWLimit and the offsets keep the CLR defaults 0 and false, and
            // YMin, YMax and Config stay unset. Subclasses may reassign the protected setters
            // after this runs.
            this.XRange = (XRanges)((DefaultValueAttribute)TypeDescriptor.GetProperties(this)["XRange"].Attributes[typeof(DefaultValueAttribute)]).Value;
            this.YRange = (YRanges)((DefaultValueAttribute)TypeDescriptor.GetProperties(this)["YRange"].Attributes[typeof(DefaultValueAttribute)]).Value;
            Inverse  = (bool)((DefaultValueAttribute)TypeDescriptor.GetProperties(this)["Inverse"].Attributes[typeof(DefaultValueAttribute)]).Value;
            TIMEBASE_OFFSET_COMMAND  = ((DefaultValueAttribute)TypeDescriptor.GetProperties(this)["TIMEBASE_OFFSET_COMMAND"].Attributes[typeof(DefaultValueAttribute)]).Value.ToString();
            TIMEBASE_SCALE_COMMAND   = ((DefaultValueAttribute)TypeDescriptor.GetProperties(this)["TIMEBASE_SCALE_COMMAND"].Attributes[typeof(DefaultValueAttribute)]).Value.ToString();
            CHANNEL_OFFSET_COMMAND   = ((DefaultValueAttribute)TypeDescriptor.GetProperties(this)["CHANNEL_OFFSET_COMMAND"].Attributes[typeof(DefaultValueAttribute)]).Value.ToString();
            CHANNEL_SCALE_COMMAND    = ((DefaultValueAttribute)TypeDescriptor.GetProperties(this)["CHANNEL_SCALE_COMMAND"].Attributes[typeof(DefaultValueAttribute)]).Value.ToString();
            CHANNEL_BWLIMIT_COMMAND  = ((DefaultValueAttribute)TypeDescriptor.GetProperties(this)["CHANNEL_BWLIMIT_COMMAND"].Attributes[typeof(DefaultValueAttribute)]).Value.ToString();
        }

        public override void close()
        {
            if(mbs != null)
                mbs.Dispose();
            // Clearing the field makes the next open create a fresh session.
            mbs = null;
        }

        public void save()
        {
            save(Program.DATA_DIR);
        }
        public void save(string dir)
        {
            // The file name is Addr with each ':' replaced by '_', so GPIB0::7::INSTR becomes
            // GPIB0__7__INSTR; load uses the same name. Reading Id here may open a session and
            // query the device.
            using(StreamWriter sw = new StreamWriter(Path.Combine(dir, this.Addr.Replace(":","_")))) {
                sw.WriteLine("Addr="+   this.Addr);
                sw.WriteLine("Id="+     this.Id);
                sw.WriteLine("Config="+ this.flatten(Config));
                sw.WriteLine("XRange="+ this.XRange);
                sw.WriteLine("XOffset="+this.XOffset);
                sw.WriteLine("YRange="+ this.YRange);
                sw.WriteLine("YOffset="+this.YOffset);
                sw.WriteLine("Wait="+   this.Wait);
                sw.WriteLine("BWLimit="+this.BWLimit);
                sw.Close();
            }
        }
        /// <summary>
        /// Joins the entries with the two characters backslash and n, so the list fits on one line:
        /// entries A and B give A\nB with a literal backslash. Remove cuts the separator after the
        /// last entry.
        /// </summary>
        private string flatten(string[] array)
        {
            StringBuilder sb = new StringBuilder();
            foreach(string s in array) {
                sb.Append(s);
                sb.Append("\\n");
            }
            sb.Remove(sb.Length - 2, 2);

            return sb.ToString();
        }

        public void load()
        {
            load(Program.DATA_DIR);
        }
        /// <summary>
        /// Applies each name=value line to the matching property. Lines for Addr and Id, unknown
        /// names and lines that don't match all fall to default and change nothing. A missing file
        /// leaves every property as it was.
        /// </summary>
        public void load(string dir)
        {
            string path = Path.Combine(dir, this.Addr.Replace(":","_"));
            if(File.Exists(path)) 
            {
                Regex r = new Regex(@"(\S+)=(.+)");
                foreach(string l in File.ReadAllLines(path))
                {
                    Match m = r.Match(l);
                    string n = m.Groups[1].Value.Trim();
                    string v = m.Groups[2].Value.Trim();

                    switch(n) {
                        // Splits on the literal backslash-n separator that flatten writes.
                        case "Config":  Config  = v.Split(new string[]{ @"\n" }, StringSplitOptions.None); break;
                        // Enum values are parsed by name as they were saved, for example _1ms.
                        case "XRange":  XRange  = (XRanges)Enum.Parse(XRange.GetType(), v); break;
                        case "XOffset": XOffset = Double.Parse(v); break;
                        case "YRange":  YRange  = (YRanges)Enum.Parse(YRange.GetType(), v); break;
                        case "YOffset": YOffset = Double.Parse(v); break;
                        case "Wait":    Wait    = Int32.Parse(v); break;
                        case "BWLimit": BWLimit = bool.Parse(v); break;
                        default: break;
                    }
                }
            }
        }

        /// <summary>
        /// Sends the raw Config lines first and then the scale, offset and bandwidth settings, so
        /// the explicit properties override anything Config set. An error goes on to the caller.
        /// </summary>
        public override void init()
        {
            open();
            int preTimeout = mbs.Timeout;
            // A long timeout while configuring, restored afterward, also on an error.
            mbs.Timeout = 60000;
            try {
                // Config must be set before this runs. Blank lines are skipped, and every other
                // line is echoed to the console and sent with a trailing newline.
                foreach(string s in Config)
                {
                    if(s.Trim().Length > 0)
                    {
                        Console.Write(s +"\n");
                        mbs.Write(s + "\n");
                    }
                }
                setXScale();
                setXOffset();
                setYScale();
                setYOffset();
                setBWLimit();
                // notice must have a handler attached. It fires only after every command has been
                // written.
                notice(XRange, XOffset, YRange, YOffset);
            }finally {
                mbs.Timeout = preTimeout;
            }
        }

        private void open()
        {
            open(this.Addr);
        }
        private void open(string expr)
        {
            // Reuses an open session; close disposes it, so the next call opens a fresh one.
            if(mbs == null) {
                mbs = ResourceManager.GetLocalManager().Open(expr) as MessageBasedSession;
                // New sessions get a 3 s timeout; init raises it only while configuring.
                mbs.Timeout = 3000;
            }
        }

        private string getId()
        {
            open();
            this.id = mbs.Query("*IDN?\n");
            // The last character of the reply is dropped before the value is cached.
            this.id = id.Substring(0, id.Length-1);
            return this.id;
        }

        private void setXScale()
        {
            // The enum name becomes a number and an exponent, so _500us gives ":TIMebase:SCALe
            // 500e-6".
            string[] ar = unitOf((this.XRange).ToString());
            string cmd = string.Format("{0} {1}{2}\n", TIMEBASE_SCALE_COMMAND, ar[0], ar[1]);
            Console.Write(cmd);
            mbs.Write(cmd);
        }
        private void setXOffset()
        {
            // The offset is written in scientific notation through the custom format ###E+00.
            string cmd = string.Format("{0} {1:###E+00}\n", TIMEBASE_OFFSET_COMMAND, XOffset);
            Console.Write(cmd);
            mbs.Write(cmd);
        }
        private void setYScale()
        {
            // _10mV gives ":CHANnel1:SCALe 10e-3", and _2V gives ":CHANnel1:SCALe 2" with no
            // exponent.
            string[] ar = unitOf(YRange.ToString());
            string cmd = string.Format("{0} {1}{2}\n", CHANNEL_SCALE_COMMAND, ar[0], ar[1]);
            Console.Write(cmd);
            mbs.Write(cmd);
        }
        private void setYOffset()
        {
            string cmd = string.Format("{0} {1:###E+00}\n", CHANNEL_OFFSET_COMMAND, YOffset);
            Console.Write(cmd);
            mbs.Write(cmd);
        }
        private void setBWLimit()
        {
            string cmd = string.Format("{0} {1}\n", CHANNEL_BWLIMIT_COMMAND, (BWLimit) ? "ON" : "OFF");
            Console.Write(cmd);
            mbs.Write(cmd);
        }

        /// <summary>
        /// Splits an enum name such as _200ns into its digits and a power-of-ten suffix. The
        /// prefixes m, u and n map to e-3, e-6 and e-9, and no prefix gives an empty suffix, so _5V
        /// yields "5" and "". The leading underscore is skipped because the match starts at the
        /// digits.
        /// </summary>
        private string[] unitOf(string s)
        {
            string[] ar = new string[2];
            Regex r = new Regex(@"(\d+)([mun]*)[sV]");
            Match m = r.Match(s);
            ar[0] = m.Groups[1].Value;
            switch(m.Groups[2].Value) {
                case "m":   ar[1] = "e-3"; break;
                case "u":   ar[1] = "e-6"; break;
                case "n":   ar[1] = "e-9"; break;
                default:    ar[1] = "";    break;
            }
            return ar;
        }
    }
}
