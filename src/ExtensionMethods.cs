/*
 * Deserializes a stream while letting assembly names that carry version details resolve by their
 * simple name alone.
 */
using System;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;

public static class ExtensionMethods
{
    public static object DeserializeAnyVersion(this BinaryFormatter formatter, Stream stream)
    {

        try
        {
            AppDomain.CurrentDomain.AssemblyResolve += resolve;
            return formatter.Deserialize(stream);
        }
        finally {
            // Unhooking in finally limits the resolver to this one call, even when deserialization
            // throws.
            AppDomain.CurrentDomain.AssemblyResolve -= resolve;
        }

    }
    static System.Reflection.Assembly resolve(object sender, ResolveEventArgs args)
    {
        System.Reflection.AssemblyName assembly = new System.Reflection.AssemblyName(args.Name);
        // A name with no version or culture parts parses back unchanged, so null is returned
        // instead of loading the same name again.
        if (assembly.Name == args.Name) return null;
        return ((AppDomain)sender).Load(assembly.Name);
    }
}
