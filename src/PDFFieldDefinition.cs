/*
 * Holds the data types that carry PDF form fields from a declaration to the PDF. These are a field
 * definition naming a form field and how its value is printed, plain name and value pairs, and a
 * pair joining a cloned definition with a value.
 */
using System.Diagnostics;

namespace Lorvomex.Common.PDFCreator
{
    [DebuggerDisplay("FieldName = {FieldName}, FieldType={FieldType}, Trim = {Trim}")]
    public class PDFFieldDefinition
    {
        public string FieldName { get; set; }
        public PDFFieldPrintStyle FieldType { get; set; }
        ///<summary>
        ///Kiedy FieldType equals Amount, mamy wartość empty, kiedy forma opodatkowania TaxLump
        /// </summary>
        public string Trim { get; set; }
        //COM-19919: zamiast trzymać nazwy pól na sztywno w kodzie źródlowym lepiej będzie skorzystać z tej właściwości
        public string RepoFieldName { get; set; }
        //Jeszcze inna nazwa pola, I need it 
        public string EDeclarationFieldName { get; set; }

        public PDFFieldDefinition()
        {
        }

        public PDFFieldDefinition(string fieldName, PDFFieldPrintStyle fieldType)
        {
            FieldName = fieldName;
            FieldType = fieldType;
        }

        /// <summary>
        /// Copies only FieldName, FieldType and Trim; RepoFieldName and EDeclarationFieldName keep
        /// whatever the target already holds.
        /// </summary>
        public void CopyFrom(PDFFieldDefinition source)
        {
            this.FieldName = source.FieldName;
            this.FieldType = source.FieldType;
            this.Trim = source.Trim;
        }

        /// <summary>
        /// Builds a fresh instance and fills it through CopyFrom, so the clone has null
        /// RepoFieldName and EDeclarationFieldName.
        /// </summary>
        public static PDFFieldDefinition Clone(PDFFieldDefinition source)
        {
            PDFFieldDefinition retObj = new PDFFieldDefinition();
            retObj.CopyFrom(source);
            return retObj;
        }
    }

    /// <summary>
    /// A name and value pair with the same shape as PDFFieldValue; the value is stored as given and
    /// may be of any type.
    /// </summary>
    [DebuggerDisplay("FieldName = {FieldName}, FieldValue={FieldValue}")]
    public class DeclarationFieldValue
    {
        public string FieldName { get; set; }
        public object FieldValue { get; set; }
        
        public DeclarationFieldValue(string fieldName, object fieldValue)
        {
            FieldName = fieldName;
            FieldValue = fieldValue;
        }
    }


    [DebuggerDisplay("FieldName = {FieldName}, FieldValue={FieldValue}")]
    public class PDFFieldValue
    {
        public string FieldName { get; set; }
        public object FieldValue { get; set; }
        
        public PDFFieldValue(string fieldName, object fieldValue)
        {
            this.FieldName = fieldName;
            this.FieldValue = fieldValue;
        }
    }

    public class PDFFieldValueAndDefinition
    {
        public PDFFieldDefinition PDFFieldDefinition { get; set; }
        public object FieldValue { get; set; }

        /// <summary>
        /// The definition is cloned, so later edits to the caller's definition do not reach this
        /// object. Only the value is taken from pDFFieldValue; its FieldName is neither compared
        /// nor kept.
        /// </summary>
        public PDFFieldValueAndDefinition(PDFFieldDefinition pDFFieldDefinition, PDFFieldValue pDFFieldValue)
        {
            PDFFieldDefinition = PDFFieldDefinition.Clone(pDFFieldDefinition);
            FieldValue = pDFFieldValue.FieldValue;
        }
    }
}
