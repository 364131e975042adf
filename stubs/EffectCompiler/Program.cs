// Stands in for mgfxc, MonoGame's effect compiler (it compiles HLSL only through Wine and a Microsoft DLL): translates the HLSL subset of XNA effects to GLSL 1.10 and writes each effect as MGFX in an .xnb.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

// Usage: EffectCompiler <folder of .fx files> <output folder>
Directory.CreateDirectory(args[1]);
foreach (string lFile in Directory.GetFiles(args[0], "*.fx"))
{
    try
    {
        byte[] lXnb = EffectCompiler.WrapXnb(EffectCompiler.Compile(File.ReadAllText(lFile)));
        File.WriteAllBytes(Path.Combine(args[1], Path.GetFileNameWithoutExtension(lFile) + ".xnb"), lXnb);
    }
    catch (NotSupportedException e)
    {
        Console.Error.WriteLine(lFile + ": error: " + e.Message);
        return 1;
    }
}
return 0;

static class EffectCompiler
{
    // The pixel shader's constant buffer: one vec4 slot per float parameter, uploaded by name.
    const string cBuffer = "ps_uniforms_vec4";
    const string cNumber = @"(?<![\w.])(\d+\.?\d*|\.\d+)([eE][-+]?\d+)?[fFhH]?(?![\w.])";

    record Param(string Name, int Columns, float[] Defaults);   // Columns 0: a texture
    record Pass(string Name, string Entry);

    static readonly Dictionary<string, string> sIntrinsics = new Dictionary<string, string>
    {
        ["tex2D"] = "texture2D", ["lerp"] = "mix", ["frac"] = "fract", ["fmod"] = "mod",
        ["atan2"] = "atan", ["rsqrt"] = "inversesqrt", ["ddx"] = "dFdx", ["ddy"] = "dFdy",
    };

    public static byte[] Compile(string pSource)
    {
        var lParams = new List<Param>();
        var lSamplers = new List<(string Name, string Texture)>();
        var lTechniques = new List<(string Name, List<Pass> Passes)>();
        var lFunctions = new StringBuilder();
        var lSignatures = new Dictionary<string, List<Match>>();

        foreach (string lItem in fTopLevel(Regex.Replace(pSource, @"//[^\n]*|/\*.*?\*/", "", RegexOptions.Singleline)))
        {
            Match m;
            if ((m = Regex.Match(lItem, @"^technique\w*\s+(\w+)\s*\{(.*)\}$", RegexOptions.Singleline)).Success)
                lTechniques.Add((m.Groups[1].Value, Regex.Matches(m.Groups[2].Value, @"pass\s+(\w+)\s*\{[^}]*?PixelShader\s*=\s*compile\s+\w+\s+(\w+)\s*\(\s*\)")
                    .Select(p => new Pass(p.Groups[1].Value, p.Groups[2].Value)).ToList()));
            else if ((m = Regex.Match(lItem, @"^sampler\w*\s+(\w+)\s*=\s*sampler_state\s*\{[^}]*?Texture\s*=\s*<?\s*(\w+)", RegexOptions.Singleline)).Success)
                lSamplers.Add((m.Groups[1].Value, m.Groups[2].Value));
            else if ((m = Regex.Match(lItem, @"^(?:uniform\s+)?texture\w*\s+(\w+)\s*;$")).Success)
                lParams.Add(new Param(m.Groups[1].Value, 0, null));
            else if ((m = Regex.Match(lItem, @"^(?:uniform\s+)?float([234]?)\s+(\w+)\s*(?:=(.*))?;$", RegexOptions.Singleline)).Success)
            {
                int lColumns = m.Groups[1].Value == "" ? 1 : int.Parse(m.Groups[1].Value);
                float[] lDefaults = new float[lColumns];
                var lValues = Regex.Matches(Regex.Replace(m.Groups[3].Value, @"\bfloat[234]?\b", ""), @"-?(\d+\.?\d*|\.\d+)([eE][-+]?\d+)?");
                for (int i = 0; i < Math.Min(lColumns, lValues.Count); i++)
                    lDefaults[i] = float.Parse(lValues[i].Value, System.Globalization.CultureInfo.InvariantCulture);
                lParams.Add(new Param(m.Groups[2].Value, lColumns, lDefaults));
            }
            else if ((m = Regex.Match(lItem, @"^(\w+)\s+(\w+)\s*\(([^)]*)\)\s*(?::\s*\w+)?\s*(\{.*\})$", RegexOptions.Singleline)).Success)
            {
                // Semantics are dropped here; an entry point's become SpriteBatch's varyings below.
                List<Match> lArgs = m.Groups[3].Value.Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries)
                    .Select(p => Regex.Match(p, @"^(?:in\s+)?(\w+)\s+(\w+)\s*(?::\s*(\w+))?$")).ToList();
                lSignatures[m.Groups[2].Value] = lArgs;
                lFunctions.Append(m.Groups[1].Value + " " + m.Groups[2].Value + "(" + string.Join(", ", lArgs.Select(a => a.Groups[1].Value + " " + a.Groups[2].Value)) + ")\n" + m.Groups[4].Value + "\n\n");
            }
            else
                throw new NotSupportedException("unknown declaration: " + lItem.Split('\n')[0]);
        }

        // Float parameters live in the constant buffer, each at the start of its own vec4 slot.
        List<Param> lFloats = lParams.Where(p => p.Columns > 0).ToList();
        string lCode = Regex.Replace(lFunctions.ToString(), cNumber, fFloatLiteral);
        lCode = Regex.Replace(lCode, @"\bfloat([234])\b", "vec$1");
        lCode = Regex.Replace(lCode, @"\b(\w+)(?=\s*\()", m => sIntrinsics.TryGetValue(m.Value, out string lGlsl) ? lGlsl : m.Value);
        lCode = fSaturate(lCode);
        foreach (Param lFloat in lFloats)
            lCode = Regex.Replace(lCode, @"(?<!\.)\b" + lFloat.Name + @"\b",
                cBuffer + "[" + lFloats.IndexOf(lFloat) + "]" + (lFloat.Columns == 4 ? "" : "." + "xyzw".Substring(0, lFloat.Columns)));

        // Every function gets a prefix, since GLSL's own entry point is main.
        foreach (string lName in lSignatures.Keys)
            lCode = Regex.Replace(lCode, @"\b" + lName + @"(?=\s*\()", "ps_" + lName);

        // One shader per entry point named by a pass.
        List<string> lShaderEntries = lTechniques.SelectMany(t => t.Passes).Select(p => p.Entry).Distinct().ToList();
        var lBody = new MemoryStream();
        var w = new BinaryWriter(lBody);
        int lBuffers = lFloats.Count > 0 ? 1 : 0;
        w.Write(lBuffers);
        if (lBuffers > 0)
        {
            w.Write(cBuffer);
            w.Write((short)(16 * lFloats.Count));
            w.Write(lFloats.Count);
            for (int i = 0; i < lFloats.Count; i++)
            {
                w.Write(lParams.IndexOf(lFloats[i])); w.Write((ushort)(16 * i));
            }
        }
        w.Write(lShaderEntries.Count);
        foreach (string lEntry in lShaderEntries)
        {
            var lGlsl = new StringBuilder();
            if (lBuffers > 0)
                lGlsl.Append("uniform vec4 " + cBuffer + "[" + lFloats.Count + "];\n");
            foreach (var lSampler in lSamplers)
                lGlsl.Append("uniform sampler2D " + lSampler.Name + ";\n");
            List<string> lVaryings = lSignatures[lEntry].Select(a => fVarying(a.Groups[3].Value, a.Groups[1].Value)).ToList();
            foreach (string lVarying in lVaryings.Select(v => v.Split('.')[0]).Distinct())
                lGlsl.Append("varying vec4 " + lVarying + ";\n");
            lGlsl.Append("\n" + lCode + "void main()\n{\n    gl_FragColor = ps_" + lEntry + "(" + string.Join(", ", lVaryings) + ");\n}\n");
            byte[] lText = Encoding.ASCII.GetBytes(lGlsl.ToString());
            w.Write(false);   // a pixel shader
            w.Write(lText.Length);
            w.Write(lText);
            w.Write((byte)lSamplers.Count);
            for (int i = 0; i < lSamplers.Count; i++)
            {
                w.Write((byte)0); w.Write((byte)i); w.Write((byte)i); w.Write(false);   // 2D, texture and sampler slot, no state
                w.Write(lSamplers[i].Name);
                w.Write((byte)lParams.FindIndex(p => p.Name == lSamplers[i].Texture));
            }
            w.Write((byte)lBuffers);
            if (lBuffers > 0)
                w.Write((byte)0);
            w.Write((byte)0);   // no attributes
        }
        w.Write(lParams.Count);
        foreach (Param lParam in lParams)
        {
            // Class Object and type Texture2D, or class Scalar or Vector and type Single.
            w.Write((byte)(lParam.Columns == 0 ? 3 : lParam.Columns == 1 ? 0 : 1));
            w.Write((byte)(lParam.Columns == 0 ? 7 : 3));
            w.Write(lParam.Name); w.Write(""); w.Write(0);   // no semantic, no annotations
            w.Write((byte)(lParam.Columns == 0 ? 0 : 1)); w.Write((byte)lParam.Columns);
            w.Write(0); w.Write(0);   // no elements, no struct members
            foreach (float lValue in lParam.Defaults ?? new float[0])
                w.Write(lValue);
        }
        w.Write(lTechniques.Count);
        foreach (var lTechnique in lTechniques)
        {
            w.Write(lTechnique.Name); w.Write(0); w.Write(lTechnique.Passes.Count);
            foreach (Pass lPass in lTechnique.Passes)
            {
                // No annotations, no vertex shader (SpriteBatch's stays), no blend, depth or rasterizer state.
                w.Write(lPass.Name); w.Write(0); w.Write(-1); w.Write(lShaderEntries.IndexOf(lPass.Entry));
                w.Write(false); w.Write(false); w.Write(false);
            }
        }
        w.Write(Encoding.ASCII.GetBytes("MGFX"));

        // The header's key is the device's effect cache key, so it is a hash of the body.
        byte[] lBytes = lBody.ToArray();
        int lKey = lBytes.Aggregate(17, (h, b) => unchecked(h * 31 + b));
        return Encoding.ASCII.GetBytes("MGFX").Concat(new byte[] { 10, 0 }).Concat(BitConverter.GetBytes(lKey)).Concat(lBytes).ToArray();
    }

    public static byte[] WrapXnb(byte[] pMgfx)
    {
        var lStream = new MemoryStream();
        var w = new BinaryWriter(lStream);
        // Platform 'd', version 5, no flags, the file length (filled in below), one reader.
        w.Write(Encoding.ASCII.GetBytes("XNBd")); w.Write((byte)5); w.Write((byte)0); w.Write(0);
        w.Write7BitEncodedInt(1);
        w.Write("Microsoft.Xna.Framework.Content.EffectReader, MonoGame.Framework");
        w.Write(0);
        // No shared resources; the root object is read by reader 1.
        w.Write7BitEncodedInt(0); w.Write7BitEncodedInt(1);
        w.Write(pMgfx.Length);
        w.Write(pMgfx);
        w.Seek(6, SeekOrigin.Begin);
        w.Write((int)lStream.Length);
        return lStream.ToArray();
    }

    // Splits the source into top-level declarations: up to a ';' or a closing '}' at depth 0.
    static IEnumerable<string> fTopLevel(string pSource)
    {
        int lDepth = 0, lStart = 0;
        for (int i = 0; i < pSource.Length; i++)
        {
            lDepth += pSource[i] == '{' ? 1 : pSource[i] == '}' ? -1 : 0;
            if (lDepth == 0 && (pSource[i] == ';' || pSource[i] == '}' && !Regex.IsMatch(pSource.Substring(i + 1), @"^\s*;")))
            {
                yield return pSource.Substring(lStart, i + 1 - lStart).Trim();
                lStart = i + 1;
            }
        }
    }

    // GLSL 1.10 converts no int to float, so every literal is written as a float.
    static string fFloatLiteral(Match pNumber)
    {
        string lDigits = pNumber.Groups[1].Value;
        return (lDigits.EndsWith(".") ? lDigits + "0" : lDigits.Contains('.') || pNumber.Groups[2].Success ? lDigits : lDigits + ".0") + pNumber.Groups[2].Value;
    }

    // saturate(x) becomes clamp(x, 0.0, 1.0), finding the argument's closing bracket.
    static string fSaturate(string pCode)
    {
        Match m;
        while ((m = Regex.Match(pCode, @"\bsaturate\s*\(")).Success)
        {
            int lAt = m.Index, lOpen = m.Index + m.Length - 1, lDepth = 0, i = lOpen;
            do { lDepth += pCode[i] == '(' ? 1 : pCode[i] == ')' ? -1 : 0; i++; } while (lDepth > 0);
            pCode = pCode.Substring(0, lAt) + "clamp(" + pCode.Substring(lOpen + 1, i - 2 - lOpen) + ", 0.0, 1.0)" + pCode.Substring(i);
        }
        return pCode;
    }

    // A semantic read by SpriteBatch's vertex shader output, cut to the parameter's type.
    static string fVarying(string pSemantic, string pType)
    {
        string lName = Regex.Replace(pSemantic.ToUpperInvariant(), "0$", "") switch { "TEXCOORD" => "vTexCoord0", "COLOR" => "vFrontColor", _ => null };
        if (lName == null)
            throw new NotSupportedException("no SpriteBatch varying for semantic '" + pSemantic + "'");
        return lName + (pType == "float4" ? "" : pType == "float" ? ".x" : "." + "xyzw".Substring(0, pType[5] - '0'));
    }
}
