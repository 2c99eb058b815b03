/*
 * Drives a cipher core on the board through Platform register accesses, resolving register names
 * by reflection against the Register enum nested in the product's named type. init selects the
 * core, writes the mode, then loads the key; execute writes the input, starts the core and
 * busy-waits until CONT reads 0 before reading the result.
 */
using System;
using System.Windows.Forms;

namespace SASEBO_waveform_acquisition.SASEBO
{
    class SASEBO : ISASEBO
    {
        private Platform port;
        private Type registers;
        public SASEBOCore Core { get; private set; }
        public Product Lsi { get; private set; }
        public string Version { get; private set; }

        public SASEBO(Product product, string port)
        {
            this.port = new Platform(port);
            Lsi = product;
            // An unknown name makes Type.GetType return null, so GetNestedType throws here.
            registers = Type.GetType(product.saseboName).GetNestedType("Register");
        }

        public void init(SASEBOCore core, Mode mode, Key key)
        {
            init(core, mode, key, null);
        }

        public void init(SASEBOCore core, Mode mode, Key key, SASEBOParam param)
        {
            this.Core = core;
            select(core);
            port.write(reg("MODE"), (int)mode);
            // The cast throws for a non-null key that is not a SecretKey; a null key skips loading
            // KEY0 but still runs the CONT sequence.
            setSecretKey((SecretKey)key);
        }

        public byte[] execute(byte[] input)
        {
            // Output is fixed at 16 bytes, which Platform fetches as eight two-byte register
            // reads.
            var output = new byte[16];
            execute(input, output);
            return output;
        }

        public void execute(byte[] input, byte[] output)
        {
            port.write(reg("ITEXT0"), input);
            port.write(reg("CONT"), 1);
            do { } while (port.read(reg("CONT")) != 0);

            port.read(reg("OTEXT0"), output);
        }

        public void Dispose()
        {
            port.Dispose();
        }
    
        private SASEBO()
        {
        }

        private void select(SASEBOCore core)
        {
            // IDs below 0x10000 go to IPSEL0, others put their low 16 bits in IPSEL1: 0x10002
            // gives IPSEL0 0, IPSEL1 2.
            if (core.id < 0x10000)
            {
                port.write(reg("IPSEL0"), core.id & 0xffff);
                port.write(reg("IPSEL1"), 0);
            }
            else
            {
                port.write(reg("IPSEL0"), 0);
                port.write(reg("IPSEL1"), core.id & 0xffff);
            }
            // CONT is pulsed 4 then 0 between input and output selection.
            port.write(reg("CONT"), 4);
            port.write(reg("CONT"), 0);

            if (core.id < 0x10000)
            {
                port.write(reg("OUTSEL0"), core.id & 0xffff);
                port.write(reg("OUTSEL1"), 0);
            }
            else
            {
                port.write(reg("OUTSEL0"), 0);
                port.write(reg("OUTSEL1"), core.id & 0xffff);
            }
        }
        
        private void setSecretKey(SecretKey key)
        {
            if (key != null)
            {
                port.write(reg("KEY0"), key.ToByte());
            }
            port.write(reg("CONT"), 2);
            do { } while (port.read(reg("CONT")) != 0);            
        }

        private Enum reg(string s)
        {
            try
            {
                return (Enum)Enum.Parse(registers, s);
            }
            catch (ArgumentException)
            {
                var message = string.Format("There's no register {0} in {1}", s, registers.Name);
                // A missing name shows a message box before throwing SASEBOException.
                MessageBox.Show(message);
                throw new SASEBOException(message);
            }
        }
        
    }
}
