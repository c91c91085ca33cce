/*
 * Packs up to 32 boolean flags per key into one int and sets isDirty whenever the stored data
 * changes. The two-argument indexer is the public read and write path; Open and Close change a bit
 * only when its state differs, so redundant writes leave isDirty alone.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// フラグを32倍に圧縮する辞書。
/// </summary>
[Serializable]
public class DictionaryBit32<T> where T : struct
{
    [NonSerialized] private bool isDirty;
    private Dictionary<T, int> flags = new Dictionary<T, int>();

    public bool IsDirty
    {
        get { return isDirty; }
        set { isDirty = value; }
    }

    public bool this[T key, int index]
    {
        get { return index < 32 && IsOpen(key, index); }
        set
        {
            // Indexes of 32 and above are ignored, read as off, since an int holds only 32 flags.
            if(index>=32) return;
            if (value)
            {
                Open(key, index);
            }
            else
            {
                Close(key, index);
            }
        }
    }

    public int Count
    {
        get { return flags.Count; }
    }

    public void Reserve(T key)
    {
        if (!flags.ContainsKey(key))
        {
            flags.Add(key, 0);
        }
        // Marks dirty even when the key already existed.
        isDirty = true;
    }

    public bool ContainsKey(T key)
    {
        return flags.ContainsKey(key);
    }

    private bool IsBitOn(int x, int index)
    {
        return (x & (1 << index)) != 0;
    }

    private int SetBit(int x, int index)
    {
        return x | (1 << index);
    }

    private int ResetBit(int x, int index)
    {
        // XOR flips the bit; Close calls it only after IsOpen confirms the bit is set, so it
        // clears. Example: 0b101 with index 2 becomes 0b001.
        return x ^ (1 << index);
    }

    private bool IsOpen(T key, int index)
    {
        return flags.ContainsKey(key) && IsBitOn(flags[key], index);
    }

    private void Open(T key, int index)
    {
        if (IsOpen(key, index)) return;
        if (!flags.ContainsKey(key))
        {
            flags.Add(key, 0);
        }
        // Example: 0b100 with index 0 becomes 0b101; a missing key starts from 0.
        flags[key] = SetBit(flags[key], index);
        isDirty = true;
    }

    private void Close(T key, int index)
    {
        if (!IsOpen(key, index)) return;
        flags[key] = ResetBit(flags[key], index);
        isDirty = true;
    }
}
