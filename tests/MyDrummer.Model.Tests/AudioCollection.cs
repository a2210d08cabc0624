using Xunit;

namespace MyDrummer.Model.Tests
{
    /// <summary>
    /// MonoGame's audio state is process-wide, so every test that loads or plays sound runs in
    /// this one collection, never beside another.
    /// </summary>
    [CollectionDefinition(Name)]
    public class AudioCollection
    {
        public const string Name = "Audio";
    }
}
