/*
 * Checks the shared helpers: the XOR checksum, saving and loading objects to files, the key=value
 * string parser, generated unique names and the plugin type finder. The file tests work in new
 * temporary folders named through UniqueName, so repeated runs start empty.
 */
using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Microsoft.CSharp;
using TalleTor;
using Xunit;

namespace DeviceConfig.Tests
{
    public class LibraryTests
    {
        [Fact]
        public void CrcXorsTheBytesBetweenTheTagAndTheChecksumAndRefusesNull()
        {
            // The first and last bytes are left out of the checksum, so only 0x02 ^ 0x07 = 0x05
            // counts.
            Assert.Equal(0x02 ^ 0x07, Crc.GetCRC8xor(new byte[] { 0xAA, 0x02, 0x07, 0x55 }));
            Assert.Equal("Предпринята попытка рассчитать CRC по пустому массиву",
                Assert.Throws<UserException>(() => Crc.GetCRC8xor(null)).Message);
        }

        [Fact]
        public void ObjectKeeperLoadsBackWhatItSavedAndRefusesMissingOrBrokenFiles()
        {
            string dir = Path.Combine(Path.GetTempPath(), UniqueName.GetName("keeper"));
            Directory.CreateDirectory(dir);
            string file = Path.Combine(dir, "usi.xml");
            // A saved device must load back with both a plain number and the string that decides
            // which properties are shown.
            ObjectKeeper.Save(new USI { Addr = 9, SensorNumber2Change = "THS" }, file);
            var usi = (USI)ObjectKeeper.Load(file);
            Assert.Equal(9, usi.Addr);
            Assert.Equal("THS", usi.SensorNumber2Change);

            // Each failure comes out as a UserException with its own message: a missing file,
            // content that cannot be parsed, and saving into a folder that does not exist.
            Assert.Equal("Файл не найден", Assert.Throws<UserException>(() => ObjectKeeper.Load(file + ".нет")).Message);
            File.WriteAllText(file, "<сломан");
            Assert.Equal("Файл профиля некорректен", Assert.Throws<UserException>(() => ObjectKeeper.Load(file)).Message);
            Assert.StartsWith("Не удалось сохранить объект. Текст ошибки: ",
                Assert.Throws<UserException>(() => ObjectKeeper.Save(usi, Path.Combine(file + ".нет", "x"))).Message);
        }

        [Fact]
        public void StringParserWritesAndReadsADictionary()
        {
            var parser = new StringParser("");
            parser.UserDictonary = new Dictionary<string, string> { { "порт", "COM1" }, { "скорость", "9600" } };
            // Pairs are written in insertion order, each one ended by a semicolon, and parsing
            // that text gives the same dictionary back.
            Assert.Equal("порт=COM1;скорость=9600;", parser.UserString);
            Assert.Equal("9600", new StringParser(parser.UserString).UserDictonary["скорость"]);
        }

        [Fact]
        public void UniqueNameIsAnIdentifierFromTheWordThatDiffersEachTime()
        {
            string name = UniqueName.GetName("порт");
            Assert.StartsWith("_порт_", name);
            // The name must be usable as an identifier, so it may hold no hyphen, and two calls
            // with the same word must differ.
            Assert.DoesNotContain("-", name);
            Assert.NotEqual(name, UniqueName.GetName("порт"));
        }

        [Fact]
        public void ClassFinderLooksInSubfoldersOnlyWithVerticalSeekAndGoesPastTypesItCannotMake()
        {
            string dir = Path.Combine(Path.GetTempPath(), UniqueName.GetName("finder"));
            Directory.CreateDirectory(Path.Combine(dir, "sub"));
            // Compiles an assembly into the subfolder with an abstract class and a concrete class,
            // and only the concrete class implements the interface being searched for.
            var options = new CompilerParameters { OutputAssembly = Path.Combine(dir, "sub", "Plugin.dll") };
            CompilerResults built = new CSharpCodeProvider().CompileAssemblyFromSource(options,
                "public abstract class Base { } public class Plugin : Base, System.ICloneable { public object Clone() { return this; } }");
            Assert.False(built.Errors.HasErrors);

            // With true the search reaches the subfolder and finds Plugin alone. With false it
            // looks only in the top folder, which holds no assembly.
            Assert.Equal(new[] { "Plugin" }, new ClassFinder("ICloneable", dir, true).Types.Select(t => t.Name));
            Assert.Empty(new ClassFinder("ICloneable", dir, false).Types);
        }
    }
}
