/*
 * Keeps a subclass's binary fields in PlayerPrefs as a Base64 string. The constructor measures the
 * saved size with a trial OnSave. Open loads an existing key or writes the current values, and
 * Write serializes again and saves.
 */
using UnityEngine;
using System;
using System.IO;


public abstract class UniversalData : UniversalRecord {
    const long coSignature = 465667829244064628;
    internal const int coSignatureSz = 8;

    string KeyName;
    int Size;
    MemoryStream Mem;
    BinaryReader Reader;
    BinaryWriter Writer;

    /// <summary>
    /// Because Size comes from this trial OnSave, OnSave must write the same number of bytes every
    /// time for Read to fit.
    /// </summary>
    public UniversalData() {
        MemoryStream m = new MemoryStream(64 * 1024);
        BinaryWriter w = new BinaryWriter(m);
        OnSave(w);
        Size = (int) m.Position;
        w.Close();
        m.Close();

        Mem = new MemoryStream(Size);
        Reader = new BinaryReader(Mem);
        Writer = new BinaryWriter(Mem);
        KeyName = string.Empty;
        }

    public static void Delete(string name) {
        PlayerPrefs.DeleteKey(name);
        }

    public void Open(string name) {
        KeyName = name;
        if (PlayerPrefs.HasKey(KeyName)) {
            Read();
            }
        else Write();
        }

    public void Close() {
        PlayerPrefs.Save();
        }

    public void Read() {
        var s = PlayerPrefs.GetString(KeyName);
        Mem.Position = 0;
        // Copies exactly Size bytes, so a stored value that decodes to fewer bytes makes this
        // Write call throw.
        Mem.Write(Convert.FromBase64String(s), 0, Size);
        Mem.Position = 0;
        OnLoad(Reader);
        }

    public void Write() {
        Mem.Position = 0;
        OnSave(Writer);

        var s = Convert.ToBase64String(Mem.ToArray());
        PlayerPrefs.SetString(KeyName, s);
        PlayerPrefs.Save();
        }
    }
