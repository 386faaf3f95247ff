/*
 * Keeps one shared, ordered list of the known FileType values and answers lookups against it. A
 * name is resolved to the first listed type whose HasExt accepts it, and an input type to its
 * DefaultOutputType. ExtensionConversionOperation reaches the list through Instance to derive a
 * conversion's input and output types.
 */
using DevExpress.Office.Drawing;
using System;
using System.Collections.Generic;
using System.Drawing.Drawing2D;

namespace BrasaTec
{
    public class DefaultFileTypes
    {
        private static readonly DefaultFileTypes _instance;
        public readonly List<FileType> DefaultTypes;

        /// <summary>
        /// The static constructor runs once, before Instance is first read, so every caller shares
        /// the one list built by the private constructor.
        /// </summary>
        static DefaultFileTypes()
        {
            _instance = new DefaultFileTypes();
        }

        // must be private for singleton
        private DefaultFileTypes()
        {
            // List order decides which type wins when more than one HasExt accepts a name, since
            // the lookups below return the first match.
            DefaultTypes = new List<FileType>() {
                FileType.SV, FileType.CSV, FileType.TSV, FileType.XLSX, FileType.XLS,FileType.PDF, FileType.RTF,
                FileType.DOCX,FileType.DOC,FileType.ODT,FileType.MD,
                FileType.HTM,
                FileType.TXT,
                FileType.CLIPBOARDHTM,
                FileType.EMAILHTM,
                FileType.EML,
                FileType.SVG,
                FileType.TIF,
                FileType.PNG,
                FileType.JPG,FileType.BMP,FileType.GIF,
                FileType.WMF,FileType.EMF,FileType.YAML,FileType.JSON};
        }


        public static DefaultFileTypes Instance
        {
            get
            {
                return _instance;
            }
        }




        public string GetDefaultOutputType(FileType inputType)
        {


            foreach (var item in DefaultTypes)
            {

                if(inputType== item)
                {
                    return item.DefaultOutputType;
                }
            }
            return "";
        }

        public FileType GetFileType(string name)
        {
            if (!string.IsNullOrEmpty(name))
            {
                foreach (var item in DefaultTypes)
                {
                    if (item.HasExt(name))
                    {
                        return item;
                    }
                }
            }
            return null;
        }
        /// <summary>
        /// An empty or null name yields a new FileType built from that name instead of null. Any
        /// other name goes through GetFileType, where an unknown extension yields null.
        /// </summary>
        public FileType GetInputFileType(string name)
        {
            if(String.IsNullOrEmpty(name))
                return new FileType(name);
            else return GetFileType(name);
        }

       
        /// <summary>
        /// With an empty name, the input type's DefaultOutputType is used instead. If that is empty
        /// too, a new FileType of the empty name is returned. Otherwise the result is the first
        /// matching listed type, or null when none matches.
        /// </summary>
        public FileType GetOutputFileType(string name, FileType inputType)
        {
            string outputExt = name; 
            if (string.IsNullOrEmpty(name))
            {
                outputExt = GetDefaultOutputType(inputType);
            }

            if(string.IsNullOrEmpty(outputExt))
                return new FileType(outputExt);


            foreach (var item in DefaultTypes)
            {
                if (item.HasExt(outputExt))
                {
                    return item;
                }
            }
            return null;
        }
    }
}
