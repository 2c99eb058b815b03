/*
 * Byte port contract: open, close, query open state, write and read given lengths.
 */
namespace SASEBO_waveform_acquisition.SASEBO
{
    public interface Communicable
    {
        bool IsOpen { get; }
        void open();
        void close();
        void write(byte[] dat, int len);
        void read(byte[] dat, int len);
    }
}
