using System.Text;

/**
 * RC4 is a simple encryption algorithm which excels in quick encryption/decryption
 * operations.  This is a fairly straightforward implementation of RC4 for .NET / C#.
 */
public class RC4
{
    // here's a default key
    public const int DEFAULT_KEY = 0x12345678;

    // constructor takes an integer key
    public RC4(int nKey)
    {
        // The four key bytes go in high byte first, followed by four fixed bytes, to make the
        // 8-byte key the schedule cycles through.
        byte[] bKeyStuff = {
                               (byte)((nKey & 0XFF000000) >> 24),
                               (byte)((nKey & 0X00FF0000) >> 16),
                               (byte)((nKey & 0X0000FF00) >> 8),
                               (byte)((nKey & 0X000000FF)),
                               0x2A, 0x35, 0x40, 0x4B
                           };

        // Standard RC4 key schedule: start from the identity permutation, then swap each entry
        // with a key-driven index.
        for (i = 0; i < 256; i++)
            m_rc4[i] = i;
        for (i = j = 0; i < 256; i++)
        {
            // The key repeats every 8 bytes, so entry 9 uses key byte 1 again.
            j = (j + m_rc4[i] + bKeyStuff[i % 8]) & 0xFF;
            int ii = m_rc4[i];
            m_rc4[i] = m_rc4[j];
            m_rc4[j] = ii;
        }

        // mix it up
        for (i = j = 0; i < bKeyStuff[0]; )
            crypt((byte)(0xFF - i));
    }

    // crypt operates on a single byte, and thus does not leverage block transfers
    public byte crypt(byte b)
    {
        // i and j persist between calls, so one instance must handle bytes in stream order and
        // cannot be reused to start over.
        i = (i + 1) & 0xFF;
        j = (j + m_rc4[i]) & 0xFF;
        int ii = m_rc4[i];
        m_rc4[i] = m_rc4[j];
        m_rc4[j] = ii;
        // XOR with the keystream byte means the same call both encrypts and decrypts.
        return ((byte)(b ^ m_rc4[(m_rc4[i] + m_rc4[j]) & 0xFF]));
    }

    // this is probably the on you want to use.  crypt an array of bytes.
    public byte[] crypt(byte[] buf, int off, int size)
    {
        // Size is treated as an end index, not a count: bytes from off up to size are processed
        // and the buffer is changed in place.
        for (; off < size; off++)
            buf[off] = crypt(buf[off]);
        return buf;
    }

    // little wrapper for array version
    public byte[] crypt(byte[] buf)
    {
        return crypt(buf, 0, buf.Length);
    }

    // some helper methods...
    public static byte[] ToASCII(string str)
    {
        return Encoding.ASCII.GetBytes(str);
    }

    public static string FromASCII(byte[] bytes)
    {
        return Encoding.ASCII.GetString(bytes);
    }

    public static string FromASCII(byte[] bytes, int o, int n)
    {
        return Encoding.ASCII.GetString(bytes, o, n);
    }

    public static string ToHex(byte[] bytes)
    {
        string str = string.Empty;
        foreach (byte b in bytes)
            str += string.Format("{0:x2}", b);
        return str;
    }

    public static byte[] FromHex(string s)
    {
        // Two hex digits make one byte; an odd final digit is dropped, so "abc" yields one byte.
        byte[] buf = new byte[s.Length >> 1];
        for (int i = 0, j = 0; i < buf.Length; i++)
        {
            // Any character that is not a hex digit counts as 0.
            int b = (s[j] >= '0' && s[j] <= '9') ? (s[j] - '0') : 
                    ((s[j] >= 'a' && s[j] <= 'f') ? (s[j] + 10 - 'a') : 
                    ((s[j] >= 'A' && s[j] <= 'F') ? (s[j] + 10 - 'A') : 0));
            j++;

            int bl = (s[j] >= '0' && s[j] <= '9') ? (s[j] - '0') :
                     ((s[j] >= 'a' && s[j] <= 'f') ? (s[j] + 10 - 'a') :
                     ((s[j] >= 'A' && s[j] <= 'F') ? (s[j] + 10 - 'A') : 0));
            j++;

            // The first digit is the high nibble, so "3f" gives 0x3F.
            buf[i] = (byte)((b << 4) | bl);
        }
        return buf;
    }

    private int i, j;
    // our "arc4" or "arcfour" or "RC4" or "aint-Rivest #4"
    private int[] m_rc4 = new int[256];
}
