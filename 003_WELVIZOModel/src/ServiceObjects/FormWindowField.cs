/*
 * Maps one form field to and from JSON with snake_case keys, builds string ids from its order and
 * ids, and classifies it by FieldTypeId through the Is properties. Equality and hashing rest on
 * CrmFieldId alone.
 */
using Newtonsoft.Json;
using System;

namespace WELVIZO.Model.ServiceObjects
{
	public class FormWindowField
	{
		[JsonProperty("crm_field_id")]
		public long CrmFieldId { get; set; }

		[JsonProperty("field_id")]
		public long FieldId { get; set; }

		[JsonProperty("field_label")]
		public string FieldLabel { get; set; }

		[JsonProperty("field_order")]
		public long FieldOrder { get; set; }

		[JsonProperty("field_placeholder")]
		public string FieldPlaceholder { get; set; }

		[JsonProperty("field_private")]
		public bool FieldPrivate { get; set; }

		[JsonProperty("field_required")]
		public bool FieldRequired { get; set; }

		[JsonProperty("field_type_id")]
		public long FieldTypeId { get; set; }

		[JsonProperty("field_value")]
		public string FieldValue { get; set; }

		/// <summary>
		/// A null Options is left out of the JSON when writing, and a JSON null leaves the property
		/// unchanged when reading.
		/// </summary>
		[JsonProperty("options", NullValueHandling = NullValueHandling.Ignore)]
		public FormWindowOption[] Options { get; set; }

		public string GetFieldId()
		{
			// Joins order, field id and CRM field id: 3, 12 and 40 give "fld_3_12_40".
			return string.Format("fld_{0}_{1}_{2}", this.FieldOrder, this.FieldId, this.CrmFieldId);
		}

		public string GetFileDataId()
		{
			// Uses the same triple as GetFieldId under another prefix, so "filedata_3_12_40" never
			// equals the field's own id "fld_3_12_40".
			return string.Format("filedata_{0}_{1}_{2}", this.FieldOrder, this.FieldId, this.CrmFieldId);
		}
		public override int GetHashCode()
		{
			// Hashes only CrmFieldId, as Equals compares only that, so fields with the same CRM id
			// always hash alike.
			return (int)this.CrmFieldId;
		}
		public override bool Equals(object obj)
		{
			// A null or non-FormWindowField argument gives false; otherwise other properties may
			// differ and the fields still count as equal.
			FormWindowField q = obj as FormWindowField;
			if (q != null)
			{
				return q.CrmFieldId.Equals(CrmFieldId);
			}
			return false;
		}
		public bool IsRadioButton
		{
			get
			{
				return this.FieldTypeId == 11;
			}
		}
		public bool IsTextBox
		{
			get
			{
				return this.FieldTypeId == 5 || this.FieldTypeId == 7;
			}
		}
		public bool IsDropDown
		{
			get
			{
				// True for type 6 or when any of the five type checks named here holds.
				return this.FieldTypeId == 6 || this.IsCategoryType || this.IsPriorityType || this.IsCountryPicker || this.IsDepartmentField || this.IsRatingField;
			}
		}
		public bool IsCheckBoxList
		{
			get
			{
				return this.FieldTypeId == 8 || this.FieldTypeId == 9;
			}
		}
		public bool IsPriorityType
		{
			get
			{
				return this.FieldTypeId == 15;
			}
		}
		public bool IsCategoryType
		{
			get
			{
				return this.FieldTypeId == 14;
			}
		}
		public bool IsCountryPicker
		{
			get
			{
				return this.FieldTypeId == 13;
			}
		}
		public bool IsDepartmentField
		{
			get
			{
				return this.FieldTypeId == 16;
			}
		}
		public bool IsRatingField
		{
			get
			{
				return this.FieldTypeId == 17;
			}
		}
		public bool IsDatePicker
		{
			get
			{
				return this.FieldTypeId == 8;
			}
		}
		public bool IsFileUpload
		{
			get
			{
				return this.FieldTypeId == 12;
			}
		}
	}
}
