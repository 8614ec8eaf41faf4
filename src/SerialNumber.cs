/// <summary>
/// A serial is 8 characters of [0-9A-Z] and a check character: the sum of their indices modulo 36,
/// so changing any one character breaks it.
/// </summary>
public class SerialNumber
{
    private const string Chars = "0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZ";
    private const int BodyLength = 8;
    private static System.Random mRandom = new System.Random();

    public static string Generate()
    {
        char[] body = new char[BodyLength];
        for (int i = 0; i < BodyLength; ++i) {
            body[i] = Chars[mRandom.Next(Chars.Length)];
        }
        string serial = new string(body);
        return serial + CheckChar(serial);
    }

    public static bool Check(string serial)
    {
        if (serial.Length != BodyLength + 1) {
            return false;
        }
        string body = serial.Substring(0, BodyLength);
        foreach (char c in body) {
            if (Chars.IndexOf(c) < 0) {
                return false;
            }
        }
        return serial[BodyLength] == CheckChar(body);
    }

    private static char CheckChar(string body)
    {
        int sum = 0;
        foreach (char c in body) {
            sum += Chars.IndexOf(c);
        }
        return Chars[sum % Chars.Length];
    }
}
