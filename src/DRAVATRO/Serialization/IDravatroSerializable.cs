/*
 * Binary save/load contract; ReadBinary must read fields in WriteBinary's order.
 */
using System.IO;

namespace DRAVATRO.Serialization
{
    public interface IDravatroSerializable
    {
        IDravatroSerializable ReadBinary(BinaryReader aInput);

        void WriteBinary(BinaryWriter aOutput);
    }
}
