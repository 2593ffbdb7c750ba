// Stand-in for the DevExpress PDF document processor, which no registry serves: only the members
// that the library calls, handing the real loading, form filling, flattening and merging on to
// iTextSharp.LGPLv2.Core.
using System;
using System.Collections.Generic;
using System.IO;
using DevExpress.Docs;
using iTextSharp.text.pdf;

namespace DevExpress.Pdf
{
    public class PdfDocumentProcessor : IDisposable
    {
        byte[] document;

        /// <summary>
        /// Reads the whole stream from its start, wherever the caller left it.
        /// </summary>
        public void LoadDocument(Stream stream)
        {
            document = ReadAll(stream);
        }

        public PdfFormData GetFormData()
        {
            var formData = new PdfFormData();
            var reader = new PdfReader(document);
            foreach (string name in reader.AcroFields.Fields.Keys)
                formData.Add(name);
            reader.Close();
            return formData;
        }

        public void ApplyFormData(PdfFormData formData)
        {
            Stamp(stamper =>
            {
                foreach (string name in formData.GetFieldNames())
                {
                    object value = formData[name].Value;
                    if (value != null)
                        stamper.AcroFields.SetField(name, value.ToString());
                }
            });
        }

        public void FlattenForm()
        {
            Stamp(stamper => stamper.FormFlattening = true);
        }

        /// <summary>
        /// Adds the pages of another document after the loaded ones.
        /// </summary>
        public void AppendDocument(Stream stream)
        {
            var output = new MemoryStream();
            var copy = new PdfCopyFields(output);
            copy.AddDocument(new PdfReader(document));
            copy.AddDocument(new PdfReader(ReadAll(stream)));
            copy.Close();
            document = output.ToArray();
        }

        public void SaveDocument(Stream stream)
        {
            stream.Write(document, 0, document.Length);
        }

        /// <summary>
        /// The document is written whole; change tracking makes no difference to its content.
        /// </summary>
        public void SaveDocument(Stream stream, bool enableChangeTracking)
        {
            SaveDocument(stream);
        }

        public void Dispose()
        {
            document = null;
        }

        void Stamp(Action<PdfStamper> change)
        {
            var reader = new PdfReader(document);
            var output = new MemoryStream();
            var stamper = new PdfStamper(reader, output);
            change(stamper);
            stamper.Close();
            reader.Close();
            document = output.ToArray();
        }

        static byte[] ReadAll(Stream stream)
        {
            stream.Seek(0, SeekOrigin.Begin);
            var copy = new MemoryStream();
            stream.CopyTo(copy);
            return copy.ToArray();
        }
    }
}

namespace DevExpress.Docs
{
    /// <summary>
    /// The form fields of a document by name; an unknown name throws KeyNotFoundException. A field
    /// whose Value stays null is left as the document has it.
    /// </summary>
    public class PdfFormData
    {
        readonly Dictionary<string, PdfFormData> fields = new Dictionary<string, PdfFormData>();

        public object Value { get; set; }

        public PdfFormData this[string name] => fields[name];

        public IEnumerable<string> GetFieldNames()
        {
            return fields.Keys;
        }

        internal void Add(string name)
        {
            fields[name] = new PdfFormData();
        }
    }
}
