/*
 * Disposable device contract: init with core, mode and key (optionally parameters), then execute
 * maps input bytes to output bytes.
 */
using System;

namespace SASEBO_waveform_acquisition.SASEBO
{
    public interface ISASEBO : IDisposable
    {
        SASEBOCore Core { get; }
        Product Lsi { get; }
        void init(SASEBOCore core, Mode op, Key key);
        void init(SASEBOCore core, Mode op, Key key, SASEBOParam param);
        void execute(byte[] input, byte[] output);
        byte[] execute(byte[] input);
    }
}
