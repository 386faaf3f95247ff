/*
 * Converts an OpenAPI document between YAML and JSON with Microsoft.OpenApi, choosing the
 * direction from the input extension: .yml or .yaml becomes JSON, and .json becomes YAML. Output
 * is written as OpenAPI 2.0 when version is 200 and as 3.0 for any other value. It returns 3 when
 * the input is missing or the output already exists, and 1 when serialization produces an empty
 * string. It returns 0 after writing, and 10 for any other extension or after a caught exception.
 */
using Microsoft.OpenApi;
using Microsoft.OpenApi.Extensions;
using Microsoft.OpenApi.Models;
using Microsoft.OpenApi.Readers;
using Serilog;
using BrasaTec.Common.Extension;
using BrasaTec.Common.FileIO;
using System;
using System.IO;

namespace BrasaTec.Converters
{
    public class ConvertOpenApi
    {

        /// <summary>
        /// The output path must not exist yet; existing files are never overwritten.
        /// </summary>
        public static int DoConvertOpenApi(string inputPath, string outputPath, int version = 300)
        {
            Log.Debug($"ConvertOpenApi.DoConvertOpenApi");
            if (!IoUtil.CheckExistsFile(inputPath))
            {
                Log.Error("Input file is missing");
                return 3;
            }

            if (IoUtil.Exists(outputPath))
            {
                Log.Error("Output file already exists");
                return 3;
            }

            if (Path.GetExtension(inputPath).EqualsI(".yml") || Path.GetExtension(inputPath).EqualsI(".yaml"))
            {
                if (!IoUtil.Exists(outputPath))
                {
                    try
                    {
                        var stream = File.OpenRead(inputPath);
                        // The read diagnostic is printed to the console before the result is
                        // checked, so it appears even when the result is empty.
                        var document = new OpenApiStreamReader().Read(stream, out var diagnostic);

                        var result = "";
                        switch (version)
                        {
                            case 200:
                                // Version 200 selects OpenAPI 2.0; 300 and every other value fall
                                // through to 3.0.
                                result = document.Serialize(OpenApiSpecVersion.OpenApi2_0, OpenApiFormat.Json);
                                break;
                            case 300:
                            default:
                                result = document.Serialize(OpenApiSpecVersion.OpenApi3_0, OpenApiFormat.Json);
                                break;
                        }
                        Console.WriteLine(diagnostic);
                        if (result.IsNullOrEmpty())
                        {
                            return 1;
                        }
                        File.WriteAllText(outputPath, result);
                        return 0;
                    }
                    catch (Exception e)
                    {
                        // After a logged exception, control falls through. A YAML input cannot
                        // match the .json check below, so the method ends with 10.
                        Log.Error(e.GetExceptionDetails());
                    }
                }
            }
            if (Path.GetExtension(inputPath).EqualsI(".json"))
            {
                if (!IoUtil.Exists(outputPath))
                {
                    try
                    {
                        var stream = File.OpenRead(inputPath);
                        var document = new OpenApiStreamReader().Read(stream, out var diagnostic);

                        var result = "";
                        switch (version)
                        {
                            case 200:
                                // Same version rule as above, serialized as YAML.
                                result = document.Serialize(OpenApiSpecVersion.OpenApi2_0, OpenApiFormat.Yaml);
                                break;
                            case 300:
                            default:
                                result = document.Serialize(OpenApiSpecVersion.OpenApi3_0, OpenApiFormat.Yaml);
                                break;
                        }
                        Console.WriteLine(diagnostic);
                        if (result.IsNullOrEmpty())
                        {
                            return 1;
                        }
                        File.WriteAllText(outputPath, result);
                        return 0;
                    }
                    catch (Exception e)
                    {
                        Log.Error(e.GetExceptionDetails());
                    }
                }
            }
            // Reached for unsupported extensions and after any caught exception.
            return 10;
        }

    }
}
