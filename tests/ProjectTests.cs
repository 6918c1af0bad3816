using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using SolteLio;
using SolteLio.Cereal;
using SolteLio.Projects;
using SolteLio.Proto;
using Xunit;

namespace SuiteNES.Tests
{
    public class ProjectTests
    {
        [Fact]
        public void ChunkHeaderReadsBackWhatItWrites()
        {
            var s = new MemoryStream();
            new ChunkHeader(ChunkType.Revision, 1, 70000, "Härte").WriteTo(s);
            new ChunkHeader(ChunkType.Terminator, 0, 0, String.Empty).WriteTo(s);
            long whole = s.Length;
            s.Position = 0;

            var first = new ChunkHeader(s);
            long firstEnd = s.Position;
            var second = new ChunkHeader(s);
            Assert.Equal(new object[] { ChunkType.Revision, (byte)1, 70000L, "Härte" }, new object[] { first.Type, first.Subtype, first.DataLength, first.Name });
            Assert.Equal(ChunkType.Terminator, second.Type);
            Assert.Equal(whole, s.Position);

            // A file that ends without its terminator chunk
            s.SetLength(firstEnd);
            s.Position = firstEnd;
            Assert.Throws<EndOfStreamException>(() => new ChunkHeader(s));
        }

        [Fact]
        public void VersionsWithoutBuildOrRevisionSurviveTheProjectFile()
        {
            foreach (var version in new[] { new Version(1, 0), new Version(1, 2, 3), new Version(1, 2, 3, 4) })
            {
                var s = new MemoryStream();
                ProtoBuf.Serializer.Serialize(s, ProtoConverter.VersionToVersionNumber(version));
                s.Position = 0;
                Assert.Equal(version, ProtoConverter.VersionNumberToVersion(ProtoBuf.Serializer.Deserialize<VersionNumber>(s)));
            }
            Assert.Equal(new Version(1, 0, 0, 0), ProtoConverter.VersionNumberToVersion(new VersionNumber { Major = 1 }));
        }

        [Fact]
        public void PropertyGridShowsActionTextsAndHexPatchOffset()
        {
            PropertyDescriptorCollection properties = TypeDescriptor.GetProperties(typeof(ProjectFile));
            TypeConverter action = properties["Action"].Converter;
            Assert.Equal("Command line", action.ConvertToString(ProjectFileAction.Command_Line));
            Assert.Equal(ProjectFileAction.Native_Build, action.ConvertFromString("Native build"));
            Assert.Equal(ProjectFileAction.Content, action.ConvertFromString("Content"));

            TypeConverter offset = properties["PatchOffset"].Converter;
            Assert.Equal("0x8010", offset.ConvertToString(0x8010));
            Assert.Equal(0x10, offset.ConvertFromString("0x10"));
            Assert.Equal(0x7FF0, offset.ConvertFromString("$7ff0"));
            Assert.Equal(0x1F, offset.ConvertFromString("1F"));
        }

        [Fact]
        public void GfxFilesOpenInThePatternEditor()
        {
            if (!PluginManager.GetLoadedEditorPlugins().Any())
                PluginManager.LoadBuiltInPlugins();

            var editors = FileTypeManager.GetFileEditors("GFX");
            Assert.NotEmpty(editors);
            Assert.All(editors, e => Assert.Equal(new object[] { "Pattern Editor", typeof(PatternEditor) }, new object[] { e.EditorName, e.EditorType.GetReferencedType() }));
            Assert.Empty(FileTypeManager.GetFileEditors(null));
        }
    }
}
