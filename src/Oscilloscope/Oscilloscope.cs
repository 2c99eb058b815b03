/*
 * Defines the lifecycle every oscilloscope driver implements (init, activate, acquire, collect,
 * close), along with device identity, signal bounds and a display inversion flag. The two enums
 * list grid units from coarsest to finest. statusChanged carries the applied scales and offsets to
 * listeners.
 */
namespace SASEBO_waveform_acquisition.Oscilloscope
{
    public abstract class Oscilloscope : IOscilloscope
    {
        /// <summary>
        /// Implementations raise this after settings are applied. It is a public field, so any
        /// caller can replace the handler.
        /// </summary>
        public statusChanged notice; 

        protected Oscilloscope(){}

        public abstract string Id { get; }
        public abstract int YMin { get; protected set; }
        public abstract int YMax { get; protected set; }
        public abstract bool Inverse { get; protected set; }
        public abstract void init();
        public abstract void activate();
        public abstract void acquire();
        public abstract float[] collect();
        public abstract void close();
    }

    public enum XRanges
    {
        _500ms, _200ms, _100ms, _50ms, _20ms, _10ms, _5ms, _2ms, _1ms,
        _500us, _200us, _100us, _50us, _20us, _10us, _5us, _2us, _1us,
        _500ns, _200ns, _100ns, _50ns, _20ns, _10ns, _5ns, _2ns, _1ns
    }

    public enum YRanges
    {
        _10V, _5V, _2V, _1V,
        _500mV, _200mV, _100mV, _50mV, _20mV, _10mV, _5mV, _2mV
    }

    public delegate void statusChanged(XRanges x, double xoffset, YRanges y, double yoffset);

    public interface IOscilloscope
    {
        void init();
        void activate();
        void acquire();
        float[] collect();
        void close();
    }

    public interface IHasDisplay
    {
        int XDisplayedRange { get; set; }
        int XDisplayedOrigin { get; set; }
    }
}
