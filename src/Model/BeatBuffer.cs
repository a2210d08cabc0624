/*
 * Wraps a settable byte array, exposed through its Bytes property.
 */
namespace MyDrummer.Model
{
    public class BeatBuffer
    {
        // Public properties
        public byte[] Bytes { get; set; }
    }
}
