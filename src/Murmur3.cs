using System;

/// <summary>
/// The 128-bit x64 MurmurHash3. ComputeHash may be called again and again as the data streams in:
/// the bytes hash as if they had come in one call. Bake finishes the hash; Equals and GetHashCode
/// compare the baked value, so a baked Murmur3 works as a Dictionary key.
/// </summary>
public class Murmur3
{
    const ulong C1 = 0x87c37b91114253d5UL;
    const ulong C2 = 0x4cf5ad432745937fUL;
    const int BlockSize = 16;

    ulong m_H1;
    ulong m_H2;
    ulong m_Length = 0;

    // Bytes of a block that has not been filled yet.
    byte[] m_Pending = new byte[BlockSize];
    int m_PendingCount = 0;

    public Murmur3(uint a_Seed)
    {
        m_H1 = a_Seed;
        m_H2 = a_Seed;
    }

    public void ComputeHash(byte[] a_Data)
    {
        int l_Pos = 0;
        m_Length += (ulong)a_Data.Length;

        // Complete the block left over from the previous call first.
        if (m_PendingCount > 0)
        {
            int l_Take = Math.Min(BlockSize - m_PendingCount, a_Data.Length);
            Buffer.BlockCopy(a_Data, 0, m_Pending, m_PendingCount, l_Take);
            m_PendingCount += l_Take;
            l_Pos = l_Take;

            if (m_PendingCount < BlockSize)
            {
                return;
            }

            MixBlock(m_Pending, 0);
            m_PendingCount = 0;
        }

        for (; l_Pos + BlockSize <= a_Data.Length; l_Pos += BlockSize)
        {
            MixBlock(a_Data, l_Pos);
        }

        m_PendingCount = a_Data.Length - l_Pos;
        Buffer.BlockCopy(a_Data, l_Pos, m_Pending, 0, m_PendingCount);
    }

    /// <summary>
    /// Mixes in the last partial block and the length, then finalizes. Call it once, after the last
    /// ComputeHash.
    /// </summary>
    public void Bake()
    {
        ulong l_K1 = 0;
        ulong l_K2 = 0;

        // The tail is read little-endian; zero bytes past its end do not change it.
        Array.Clear(m_Pending, m_PendingCount, BlockSize - m_PendingCount);
        if (m_PendingCount > 8)
        {
            l_K2 = m_Pending.GetUInt64(8);
            l_K2 *= C2; l_K2 = l_K2.RotateLeft(33); l_K2 *= C1; m_H2 ^= l_K2;
        }
        if (m_PendingCount > 0)
        {
            l_K1 = m_Pending.GetUInt64(0);
            l_K1 *= C1; l_K1 = l_K1.RotateLeft(31); l_K1 *= C2; m_H1 ^= l_K1;
        }
        m_PendingCount = 0;

        m_H1 ^= m_Length;
        m_H2 ^= m_Length;

        m_H1 += m_H2;
        m_H2 += m_H1;

        m_H1 = FMix(m_H1);
        m_H2 = FMix(m_H2);

        m_H1 += m_H2;
        m_H2 += m_H1;
    }

    /// <summary>
    /// The baked 128-bit value: the first half then the second, each little-endian.
    /// </summary>
    public byte[] Hash
    {
        get
        {
            byte[] l_Out = new byte[BlockSize];
            BitConverter.GetBytes(m_H1).CopyTo(l_Out, 0);
            BitConverter.GetBytes(m_H2).CopyTo(l_Out, 8);
            return l_Out;
        }
    }

    public override bool Equals(object a_Other)
    {
        Murmur3 l_Other = a_Other as Murmur3;
        return l_Other != null && l_Other.m_H1 == m_H1 && l_Other.m_H2 == m_H2;
    }

    public override int GetHashCode()
    {
        return (int)m_H1;
    }

    void MixBlock(byte[] a_Data, int a_Pos)
    {
        ulong l_K1 = a_Data.GetUInt64(a_Pos);
        ulong l_K2 = a_Data.GetUInt64(a_Pos + 8);

        l_K1 *= C1; l_K1 = l_K1.RotateLeft(31); l_K1 *= C2; m_H1 ^= l_K1;
        m_H1 = m_H1.RotateLeft(27); m_H1 += m_H2; m_H1 = m_H1 * 5 + 0x52dce729;

        l_K2 *= C2; l_K2 = l_K2.RotateLeft(33); l_K2 *= C1; m_H2 ^= l_K2;
        m_H2 = m_H2.RotateLeft(31); m_H2 += m_H1; m_H2 = m_H2 * 5 + 0x38495ab5;
    }

    static ulong FMix(ulong a_K)
    {
        a_K ^= a_K >> 33;
        a_K *= 0xff51afd7ed558ccdUL;
        a_K ^= a_K >> 33;
        a_K *= 0xc4ceb9fe1a85ec53UL;
        a_K ^= a_K >> 33;
        return a_K;
    }
}
