namespace BRINENOR.EldeRia.Pro.ORMSupportClasses
{
    /// <summary>
    /// Interface defining a compression algorithm which compresses and decompresses byte arrays.
    /// </summary>
    public interface IByteCompressor
    {
        /// <summary>
        /// Compresses the byte array passed in.
        /// </summary>
        /// <param name="serializedData">data to compress</param>
        /// <returns>compressed data</returns>
        byte[] Compress(byte[] serializedData);

        /// <summary>
        /// Decompresses the byte array passed in.
        /// </summary>
        /// <param name="compressedData">data to decompress</param>
        /// <returns>decompressed data</returns>
        byte[] Decompress(byte[] compressedData);
    }
}
