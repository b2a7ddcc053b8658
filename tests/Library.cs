using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Reflection.Metadata;
using System.Reflection.PortableExecutable;
using System.Resources;
using System.Xml.Linq;
using UnifiedUI.Theme.Palettes;
using Xunit;

namespace UnifiedUI.Tests
{
    /// <summary>
    /// The built library and its XAML sources, read without creating a WPF object.
    /// </summary>
    internal static class Library
    {
        public static readonly XNamespace Wpf = "http://schemas.microsoft.com/winfx/2006/xaml/presentation";
        public static readonly XNamespace X = "http://schemas.microsoft.com/winfx/2006/xaml";

        private const string componentPrefix = "/UnifiedUI.Theme;component/";

        public static Assembly Assembly => typeof(UnifiedUIBrushes).Assembly;

        /// <summary>
        /// The names in UnifiedUI.Theme.g.resources, where the compiled XAML pages (BAML) that a
        /// pack path loads are kept.
        /// </summary>
        public static ISet<string> CompiledPages()
        {
            using var stream = Assembly.GetManifestResourceStream("UnifiedUI.Theme.g.resources");
            Assert.NotNull(stream);
            using var reader = new ResourceReader(stream);
            var names = new HashSet<string>();
            var entry = reader.GetEnumerator();
            while (entry.MoveNext())
            {
                names.Add((string)entry.Key);
            }
            return names;
        }

        /// <summary>
        /// "/UnifiedUI.Theme;component/Theme/X.xaml" gives "Theme/X.xaml".
        /// </summary>
        public static string ComponentPath(string packPath)
        {
            Assert.StartsWith(componentPrefix, packPath);
            return packPath.Substring(componentPrefix.Length);
        }

        /// <summary>
        /// The name under which a page of the library is compiled: "Theme/X.xaml" gives
        /// "theme/x.baml".
        /// </summary>
        public static string BamlName(string componentPath)
            => Path.ChangeExtension(componentPath, ".baml").ToLowerInvariant();

        /// <summary>
        /// A XAML file of src/, by its path under src/.
        /// </summary>
        public static XDocument Xaml(string componentPath)
            => XDocument.Load(Path.Combine(SourceFolder(), componentPath));

        public static string Key(XElement element) => (string)element.Attribute(X + "Key");

        /// <summary>
        /// The names of the properties and methods that a type of the library declares, read from
        /// the assembly's metadata: loading a WPF type needs WPF's assemblies, which are not here.
        /// </summary>
        public static ISet<string> DeclaredMembers(string fullName)
            => ReadType(fullName, (reader, type) => type.GetProperties()
                .Select(p => reader.GetString(reader.GetPropertyDefinition(p).Name))
                .Concat(type.GetMethods().Select(m => reader.GetString(reader.GetMethodDefinition(m).Name)))
                .ToHashSet());

        /// <summary>
        /// The value of an Int32 constant that a type of the library declares, read from the
        /// assembly's metadata.
        /// </summary>
        public static int Int32Constant(string fullName, string field)
            => ReadType(fullName, (reader, type) =>
            {
                var definition = type.GetFields().Select(reader.GetFieldDefinition)
                    .Single(f => reader.GetString(f.Name) == field);
                return reader.GetBlobReader(reader.GetConstant(definition.GetDefaultValue()).Value).ReadInt32();
            });

        private static T ReadType<T>(string fullName, Func<MetadataReader, TypeDefinition, T> read)
        {
            using var stream = File.OpenRead(Assembly.Location);
            using var pe = new PEReader(stream);
            var reader = pe.GetMetadataReader();
            var type = reader.TypeDefinitions.Select(reader.GetTypeDefinition)
                .Single(t => reader.GetString(t.Namespace) + "." + reader.GetString(t.Name) == fullName);
            return read(reader, type);
        }

        private static string SourceFolder()
        {
            for (var dir = new DirectoryInfo(AppContext.BaseDirectory); dir != null; dir = dir.Parent)
            {
                var src = Path.Combine(dir.FullName, "src");
                if (File.Exists(Path.Combine(src, "UnifiedUI.Theme.csproj")))
                {
                    return src;
                }
            }
            throw new DirectoryNotFoundException("src/ not found above " + AppContext.BaseDirectory);
        }
    }
}
