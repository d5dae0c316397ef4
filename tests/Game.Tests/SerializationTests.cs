/*
 * Checks that a `CostumeInfo` written to a binary stream and read back holds the same costume in
 * every slot, with five slots in all.
 */
using System.IO;
using CostumeSystem;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    public class SerializationTests
    {
        [Fact]
        public void CostumeInfo_WrittenAndReadBack_KeepsEverySlot()
        {
            CostumeInfo written = new CostumeInfo();
            written.m_Costumes[(int)CostumeType.Head] = "CowboyHat";
            written.m_Costumes[(int)CostumeType.Accessory] = "InflatableDuck";
            MemoryStream stream = new MemoryStream();
            written.WriteBinary(new BinaryWriter(stream));
            // Rewinds the stream so reading starts at the first written byte.
            stream.Position = 0;

            CostumeInfo read = new CostumeInfo();
            // Empties the list first, so every slot in the result must come from the stream.
            read.m_Costumes.Clear();
            read.ReadBinary(new BinaryReader(stream));

            Assert.Equal(written.m_Costumes, read.m_Costumes);
            Assert.Equal(5, read.m_Costumes.Count);
        }
    }
}
