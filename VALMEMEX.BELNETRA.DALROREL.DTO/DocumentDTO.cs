/*
 * Holds one document with its file bytes inline in DocumentData. It also has a name, file name and
 * extension, description, owning client id, record state and update stamps, and its integer Id may
 * be null.
 */
using System;

namespace VALMEMEX.BELNETRA.DALROREL.DTO
{
	public class DocumentDTO
	{
		public Guid Guid { get; set; }
		public int? Id { get; set; }
		public String Name { get; set; }
		public String FileName { get; set; }
		public String FileExtension {get; set; }
		public String Description { get; set; }
		public int ClientId { get; set; }
		public int LastUpdatedByUserId { get; set; }
		public DateTime LastUpdated { get; set; }
		public byte[] DocumentData { get; set; }
		public int RecordStateId { get; set; }
	}
}
