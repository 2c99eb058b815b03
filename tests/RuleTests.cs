/*
 * Unit tests of single rules: when a trace counts as valid, that BlockingQueue hands each element
 * to exactly one caller, what init sends to the scope and reports, how SecretKey parses, and that
 * a USB read with no reply fails.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using NationalInstruments.VisaNS;
using SASEBO_waveform_acquisition.Oscilloscope;
using SASEBO_waveform_acquisition.SASEBO;
using SASEBO_waveform_acquisition.Util;
using Xunit;

namespace SASEBO_waveform_acquisition.Tests
{
    /// <summary>
    /// The rules the jobs rest on, where a fault would pass the job tests by.
    /// </summary>
    public class RuleTests
    {
        [Fact]
        public void ValidateComparesOutputWithAnswerOnlyWhenBothAreThere()
        {
            // With no answer set there is nothing to compare, so the trace is valid.
            Trace t = new Trace { text_out = new byte[] { 1, 2 } };
            Assert.True(t.validate());
            t.ans = new byte[] { 1, 2 };
            Assert.True(t.validate());
            t.ans = new byte[] { 1, 3 };
            Assert.False(t.validate());
        }

        [Fact]
        public void QueueHandsEachElementToOneCaller()
        {
            BlockingQueue<int> queue = new BlockingQueue<int>();
            List<int> taken = new List<int>();
            // Four consumers take 250 each, exactly the 1000 enqueued, so each Dequeue must block
            // until an element arrives.
            Thread[] consumers = Enumerable.Range(0, 4).Select(c => new Thread(() =>
            {
                for (int i = 0; i < 250; i++)
                {
                    int e = queue.Dequeue();
                    lock (taken)
                        taken.Add(e);
                }
            })).ToArray();
            foreach (Thread c in consumers)
                c.Start();
            for (int i = 0; i < 1000; i++)
                queue.Enqueue(i);
            // A consumer left waiting forever fails the ten-second join.
            foreach (Thread c in consumers)
                Assert.True(c.Join(10000));
            // Sorted, the taken values must be 0 to 999 once each: none lost, none handed out
            // twice.
            Assert.Equal(Enumerable.Range(0, 1000), taken.OrderBy(e => e));
        }

        [Fact]
        public void InitSendsScaleAndOffsetAndReportsThem()
        {
            VisaOscilloscope.refreshScopeList("");
            VisaOscilloscope scope = VisaOscilloscope.List.Values.Single();
            scope.XRange = XRanges._500ns;
            scope.XOffset = 2e-7;
            scope.YRange = YRanges._20mV;
            scope.YOffset = -0.25;
            object[] noticed = null;
            scope.notice = (x, xoffset, y, yoffset) => noticed = new object[] { x, xoffset, y, yoffset };
            scope.init();

            MessageBasedSession mbs = ResourceManager.GetLocalManager().Open(scope.Addr);
            // The scale enums are sent as engineering strings, e.g. _500ns as 500e-9.
            Assert.Equal("500e-9", mbs.Query(":TIMebase:SCALe?\n").Trim());
            Assert.Equal("20e-3", mbs.Query(":CHANnel1:SCALe?\n").Trim());
            Assert.Equal(2e-7, double.Parse(mbs.Query(":TIMebase:POSition?\n"), CultureInfo.InvariantCulture), 12);
            Assert.Equal(-0.25, double.Parse(mbs.Query(":CHANnel1:OFFSet?\n"), CultureInfo.InvariantCulture), 12);
            Assert.Equal(new object[] { XRanges._500ns, 2e-7, YRanges._20mV, -0.25 }, noticed);

            scope.Config = null;
            // init reads Config, so clearing it makes init fail.
            Assert.Throws<NullReferenceException>(() => scope.init());
        }

        [Fact]
        public void KeyIsSixteenBytesOfHex()
        {
            // Spaces are ignored, and digits may run together or be lower case: "0001020304050607"
            // gives eight bytes.
            Assert.Equal(new byte[] { 0x2B, 0x7E, 0x15, 0x16, 0, 1, 2, 3, 4, 5, 6, 7, 8, 9, 0xAB, 0xCD },
                new SecretKey("2B 7E 15 16 0001020304050607 0809abcd").ToByte());
            // Three bytes are too few and G is not a hex digit; both throw SASEBOException.
            Assert.Throws<SASEBOException>(() => new SecretKey("2B 7E 15"));
            Assert.Throws<SASEBOException>(() => new SecretKey("2B 7E 15 16 28 AE D2 A6 AB F7 15 88 09 CF 4F 3G"));
        }

        [Fact]
        public void ReadWithoutReplyThrows()
        {
            FTDI_USB usb = new FTDI_USB();
            usb.open();
            try
            {
                // A read with nothing to answer throws rather than waiting; close runs either way
                // so the device can be opened again.
                Assert.Throws<SASEBOException>(() => usb.read(new byte[2], 2));
            }
            finally
            {
                usb.close();
            }
        }
    }
}
