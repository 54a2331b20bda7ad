/*
 * Base for records stored as fixed-width fields. Each string is cut or space-padded to a set
 * length and written as UTF-16, two bytes per character.
 */
using System;
using System.IO;
using System.Text;

public abstract class UniversalRecord {

    public static string Fix(string str, int size)
    {
        if (str == null)
        {
            return string.Empty.PadRight(size);
        }
        if (str.Length > size)
        {
            return str.Substring(0, size);
        }
        return str.PadRight(size);
    }

	public static void WriteFix(BinaryWriter wr, string str, int size) {
		wr.Write(Encoding.Unicode.GetBytes(Fix(str, size)));
	}

	public static string ReadFix(BinaryReader rd, int size) { 
		// Trailing padding is trimmed, so trailing spaces that were stored are lost.
		return Encoding.Unicode.GetString(rd.ReadBytes(size * 2)).TrimEnd();
	}

    public abstract void OnLoad(BinaryReader rd);
	public abstract void OnSave(BinaryWriter wr);

}
