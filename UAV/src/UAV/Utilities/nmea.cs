/*
 * Assembles NMEA 0183 sentences byte by byte. Step 0 waits for '$'. Step 1 collects printable text
 * and XORs it into checksum. Steps 2 and 3 read the two hex digits after '*'. A '$' restarts the
 * sentence at any step, and a match stores the text in last.
 */
namespace UAV.Utilities
{
    /// <summary>
    /// NMEA 0183 sentence finder: "$" ... "*hh" with hh the XOR of the characters between.
    /// </summary>
    public class nmea
    {
        /// <summary>
        /// A sentence that grows past this many characters without a '*' is dropped, and the parser
        /// waits for the next '$'.
        /// </summary>
        const int MaxLength = 128;

        readonly System.Text.StringBuilder sentence = new System.Text.StringBuilder();
        int step;
        byte checksum;
        int hex;

        /// <summary>the last complete sentence, without "$" and "*hh"</summary>
        public string last = "";

        /// <summary>
        /// Only the step is cleared; sentence and checksum are reset by the next '$'.
        /// </summary>
        public void resetParser()
        {
            step = 0;
        }

        /// <summary>
        /// Feeds one byte; returns the sentence length when it completes a sentence with a valid
        /// checksum, otherwise -1.
        /// </summary>
        public int Read(byte data)
        {
            if (data == '$')
            {
                sentence.Clear();
                checksum = 0;
                step = 1;
                return -1;
            }

            switch (step)
            {
                case 1:
                    if (data == '*')
                    {
                        step = 2;
                        hex = 0;
                    }
                    else if (data < 0x20 || data > 0x7E || sentence.Length >= MaxLength)
                    {
                        step = 0;
                    }
                    else
                    {
                        sentence.Append((char)data);
                        // Example: "$AB*03" gives 0x41 ^ 0x42 = 0x03, so the digits 03 complete
                        // it.
                        checksum ^= data;
                    }
                    break;
                case 2:
                case 3:
                    int v = HexValue(data);
                    if (v < 0)
                    {
                        step = 0;
                        break;
                    }
                    hex = (hex << 4) | v;
                    // step++ compares before it increments, so only the second digit (step 3)
                    // finishes the sentence; a mismatch also returns to step 0.
                    if (step++ == 3)
                    {
                        step = 0;
                        if (hex == checksum)
                        {
                            last = sentence.ToString();
                            // An empty sentence "$*00" returns 0, so callers must test against -1
                            // rather than for a positive length.
                            return last.Length;
                        }
                    }
                    break;
            }
            return -1;
        }

        static int HexValue(byte c)
        {
            if (c >= '0' && c <= '9')
                return c - '0';
            if (c >= 'A' && c <= 'F')
                return c - 'A' + 10;
            if (c >= 'a' && c <= 'f')
                return c - 'a' + 10;
            return -1;
        }
    }
}
