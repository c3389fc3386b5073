/*
 * Store models: a create request with no id, an update request that carries a Guid StoreId, and a
 * full Store record with Created and Updated timestamps. The email field in each is validated with
 * EmailAddress and carries a DataType hint.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace Velnelin.Cloud.App.Public.Model
{
	public class UpdateStoreRequest
	{
		public Guid StoreId { get; set; }
		public string Name { get; set; }

		/// <summary>
		/// EmailAddress treats null as valid, so the address is optional here and any string that
		/// is supplied is format-checked.
		/// </summary>
		[EmailAddress]
		[DataType(System.ComponentModel.DataAnnotations.DataType.EmailAddress)]
		public string EmailAddress { get; set; }
	}

	public class CreateStoreRequest
	{
		public string Name { get; set; }

		[EmailAddress]
		[DataType(System.ComponentModel.DataAnnotations.DataType.EmailAddress)]
		public string EmailAddress { get; set; }
	}

	public class Store
	{
		public Guid StoreId { get; set; }
		public string Name { get; set; }

		[EmailAddress]
		[DataType(System.ComponentModel.DataAnnotations.DataType.EmailAddress)]
		public string EmailAddress { get; set; }

		public DateTime Created { get; set; }
		public DateTime Updated { get; set; }
	}
}
