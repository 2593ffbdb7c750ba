/*
 * Fills a PDF's form fields from definitions paired with values, and joins PDFs into one, using
 * the DevExpress PdfDocumentProcessor. FillPDFFields pairs each definition with its value through
 * CombinePDFFieldLists and reads the form data. It hands each pair to a Fill method chosen by the
 * definition's print style, then applies the data, optionally flattens the form and saves. All
 * Fill methods write into the same PdfFormData by field name, and the multi-character styles
 * spread one value over fields suffixed _1, _2 and so on. Every result is written to a new
 * MemoryStream.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Sage.PL.Common.Interfaces;
using DevExpress.Pdf;
using DevExpress.Docs;
using System.Windows;
using System.Globalization;

namespace Lorvomex.Common.PDFCreator
{
	public class DevExpressPDFCreatorService : IPDFCreatorService
	{
		ITraceLogger _traceLogger;
		public DevExpressPDFCreatorService(ITraceLogger traceLogger)
		{
			_traceLogger = traceLogger;
		}
		public Stream FillPDFFields(Stream SourcePDF,
			IEnumerable<PDFFieldDefinition> pdfFieldDefinitions,
			IEnumerable<PDFFieldValue> pdfFieldValues, FillPDFParameter parameters)
		{
			using (PdfDocumentProcessor processor = new PdfDocumentProcessor())
			{
				processor.LoadDocument(SourcePDF);
				IEnumerable<PDFFieldValueAndDefinition> pdfFieldDefinitionsEnhanced;
				pdfFieldDefinitionsEnhanced =
					CombinePDFFieldLists(pdfFieldDefinitions, pdfFieldValues);

				PdfFormData formData = processor.GetFormData();
				IEnumerable<string> formFields = formData.GetFieldNames();

				foreach (var field in pdfFieldDefinitionsEnhanced)
				{
					try
					{
						// A non-empty Trim is removed wherever it occurs in a string value, e.g.
						// Trim "-" turns "12-34" into "1234".
						if (!string.IsNullOrEmpty(field.PDFFieldDefinition.Trim))
						{
							if (field.FieldValue is string)
							{
								field.FieldValue = ((string)field.FieldValue).Replace(field.PDFFieldDefinition.Trim, string.Empty);
							}
						}
						if (field.FieldValue == null) continue;
						switch (field.PDFFieldDefinition.FieldType)
						{
							case PDFFieldPrintStyle.DecimalAmount:
								FillDecimalAmount(ref formData, field);
								break;
							case PDFFieldPrintStyle.RoundedAmount:
								FillRoundedAmount(ref formData, field);
								break;
							case PDFFieldPrintStyle.Text:
								FillText(ref formData, field);
								break;
							case PDFFieldPrintStyle.MultiField:
								FillMultiField(ref formData, field);
								break;
							case PDFFieldPrintStyle.MultiFieldReversed:
								FillMultiFieldReversed(ref formData, field);
								break;
							case PDFFieldPrintStyle.MultiFieldDate:
								FillMultiFieldDate(ref formData, field);
								break;
							case PDFFieldPrintStyle.CheckBox:
								FillCheckBox(ref formData, field);
								break;
							case PDFFieldPrintStyle.CrossOut:
								FillCrossOut(ref formData, field);
								break;
							case PDFFieldPrintStyle.CheckBoxMono:
								FillCheckBoxMono(ref formData, field);
								break;
						}
					}
					catch (KeyNotFoundException)
					{
						// A KeyNotFoundException, as from naming a field the form lacks, is only
						// logged, and the other fields are still filled.
						_traceLogger.LogWarning("Problem przy próbie przypisania wartości do nieistniejącego klucza.");
					}
					catch (Exception ex)
					{
						// Any other error, such as an unreadable amount or date, goes only to the
						// trace output and leaves that field unfilled.
						Trace.WriteLine("Problem z polem: " + field.PDFFieldDefinition.FieldName + ". Sprawdź PDF i xml definicji");
						Trace.WriteLine(ex.Message);
					}
				}

				// Changes to formData reach the document only here, so this must come before
				// flattening and saving.
				processor.ApplyFormData(formData);

				if (parameters == FillPDFParameter.Flatten)
				{
					// Flattening makes the fields static page content that is no longer editable.
					processor.FlattenForm();
				}
				Stream output = new MemoryStream();

				processor.SaveDocument(output);
				return output;
			}
		}

		IEnumerable<PDFFieldValueAndDefinition> CombinePDFFieldLists(IEnumerable<PDFFieldDefinition> pdfFieldDefinitions,
			IEnumerable<PDFFieldValue> pdfFieldValues)
		{
			List<PDFFieldValueAndDefinition> ret = new List<PDFFieldValueAndDefinition>();
			try
			{
				foreach (var fieldDefinition in pdfFieldDefinitions)
				{
					// SingleOrDefault throws on duplicate value names; the catch below then shows
					// it and passes it on.
					var fieldValue = pdfFieldValues
						.Where(x => x.FieldName == fieldDefinition.FieldName)
						.SingleOrDefault();

					// Definitions without a value are dropped, except amounts, which get "0.00"
					// and so print as zero.
					if (fieldValue != null)
						ret.Add(new PDFFieldValueAndDefinition(fieldDefinition, fieldValue));
					else if(fieldDefinition.FieldType == PDFFieldPrintStyle.DecimalAmount ||
						fieldDefinition.FieldType == PDFFieldPrintStyle.RoundedAmount)
					{
						ret.Add(new PDFFieldValueAndDefinition(fieldDefinition,
						new PDFFieldValue(fieldDefinition.FieldName, "0.00")));
					}

				}
			}
			catch(Exception e)
			{
				MessageBox.Show(e.ToString());
				throw;
			}
			
			return ret;
		}

		void FillDecimalAmount(ref PdfFormData formData, PDFFieldValueAndDefinition field)
		{
			if (!string.IsNullOrEmpty(field.FieldValue.ToString()))
			{
				// Example: "1234.56" has a dot, so GetDecimalValue reads it as 1234.56, which is
				// printed as Polish currency.
				formData[field.PDFFieldDefinition.FieldName].Value = 
					GetDecimalValue(field.FieldValue).ToString("C", CultureInfo.CreateSpecificCulture("pl-PL"));
			}
		}
		void FillRoundedAmount(ref PdfFormData formData, PDFFieldValueAndDefinition field)
		{
			if (!string.IsNullOrEmpty(field.FieldValue.ToString()))
			{
				// Floor rounds toward negative infinity before printing without decimals: 1234.99
				// gives 1234, and -1.5 gives -2.
				formData[field.PDFFieldDefinition.FieldName].Value = 
					Math.Floor(GetDecimalValue(field.FieldValue)).ToString("C0", CultureInfo.CreateSpecificCulture("pl-PL"));
			}
		}
		void FillText(ref PdfFormData formData, PDFFieldValueAndDefinition field)
		{
			if (!string.IsNullOrEmpty(field.FieldValue.ToString()))
			{
				formData[field.PDFFieldDefinition.FieldName].Value = field.FieldValue;
			}
		}
		void FillMultiField(ref PdfFormData formData, PDFFieldValueAndDefinition field)
		{
			string str = field.FieldValue.ToString();

			for (int i = 0; i < str.Count(); i++)
			{
				// Example: "123" under field X sets X_1 to "1", X_2 to "2" and X_3 to "3"; a
				// missing numbered field throws and the rest of the value is skipped.
				formData[field.PDFFieldDefinition.FieldName + "_" + (i + 1).ToString()].Value = str[i].ToString();
			}
		}

		void FillMultiFieldReversed(ref PdfFormData formData, PDFFieldValueAndDefinition field)
		{
			string str = field.FieldValue.ToString();
			int l = str.Count();
			for (int i = 0; i < l; i++)
			{
				// Characters go in reverse: "123" sets X_1 to "3", X_2 to "2" and X_3 to "1".
				formData[field.PDFFieldDefinition.FieldName + "_" + (i + 1).ToString()].Value = str[l - i - 1].ToString();
			}
		}
		void FillMultiFieldDate(ref PdfFormData formData, PDFFieldValueAndDefinition field)
		{
			//1. konwertujemy do stringa w formacie ddmmyyyy
			string str = Convert.ToDateTime(field.FieldValue).ToString("ddMMyyyy");

			// The date becomes eight digits (day, month, four-digit year), written to X_1 through
			// X_8.
			for (int i = 0; i < str.Count(); i++)
			{
				formData[field.PDFFieldDefinition.FieldName + "_" + (i + 1).ToString()].Value = str[i].ToString();
			}
		}
		void FillCheckBox(ref PdfFormData formData, PDFFieldValueAndDefinition field)
		{
			if(field.FieldValue.ToString() == 0.ToString())
			{
				//wychodzimy bo nie powinien niczego zaznaczać		
				return;
			}
			if (!string.IsNullOrEmpty(field.FieldValue.ToString()))
			{
				// Example: value "2" under field X sets X_2 to "Yes".
				formData[field.PDFFieldDefinition.FieldName + "_" + field.FieldValue.ToString()].Value = "Yes";
			}
			//układamy sobie nazwę w formacie NAZWAPOLA_1
		}
		void FillCrossOut(ref PdfFormData formData, PDFFieldValueAndDefinition field)
		{
		}
		void FillCheckBoxMono(ref PdfFormData formData, PDFFieldValueAndDefinition field)
		{
			if (!string.IsNullOrEmpty(field.FieldValue.ToString()))
			{
				// Unlike FillCheckBox, any non-empty value, "0" included, ticks the one field
				// named FieldName.
				formData[field.PDFFieldDefinition.FieldName].Value = "Yes";
			}
		}

        private decimal GetDecimalValue(object fieldValue)
        {
			// A string with a dot is read with en-US rules so the dot is the decimal point; other
			// values use the current culture.
			if(fieldValue is string strValue && strValue.Contains("."))
            {
				return Convert.ToDecimal(fieldValue, CultureInfo.CreateSpecificCulture("en-US"));
            }
			return Convert.ToDecimal(fieldValue);
		}

        public Stream ConcatenateListOfPDFs(List<Stream> pdfList)
		{
			Stream output = new MemoryStream();
			using (PdfDocumentProcessor processor = new PdfDocumentProcessor())
			{
				// The first stream is the base document and is removed from the caller's list; an
				// empty list makes First throw.
				processor.LoadDocument(pdfList.First());
				pdfList.RemoveAt(0);
				foreach (var pdf in pdfList)
				{
					processor.AppendDocument(pdf);
				}
				processor.SaveDocument(output, enableChangeTracking: true);
			}
			return output;
		}

		public Stream ConcatenatePDFs(Stream PDF1, Stream PDF2)
		{
			Stream output = new MemoryStream();
			using (PdfDocumentProcessor processor = new PdfDocumentProcessor())
			{
				processor.LoadDocument(PDF1);
				processor.AppendDocument(PDF2);
				processor.SaveDocument(output, enableChangeTracking: true);
			}
			return output;
		}
	}
}
