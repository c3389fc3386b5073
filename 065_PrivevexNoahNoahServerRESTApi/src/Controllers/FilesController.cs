using System;
using System.Net;
using System.Net.Http;
using System.Runtime.CompilerServices;
using System.Web.Http;
using System.Web.Http.Description;
using Privevex.Noah;
using Privevex.Noah.NoahServerRESTApi.Model;
using Privevex.Noah.NoahServerRESTModel;
using Privevex.Noah.NoahServerRESTModel.Infrastructure;
using Privevex.Noah.NoahServerRESTModel.Requests;
using Swashbuckle.Swagger.Annotations;
using System.IO;

namespace Privevex.Noah.NoahServerRESTApi.Controllers
{
	/// <summary>
	/// API for working with media files
	/// </summary>
	[RoutePrefix("api/files")]
	[NoahMobileExceptionFilter]
	[SwaggerResponse(HttpStatusCode.InternalServerError, Type = typeof(ExceptionResponce))]
	public class FilesController : BaseController
	{
		/// <summary>
		///  Open file or resource for IO
		/// </summary>
		/// <param name="path">Path to file or resource</param>
		/// <param name="mode">Optional. Open mode ("CREATE_ALWAYS",”OPEN_ALWAYS", "OPEN_EXISTING",...). Default is "OPEN_ALWAYS".</param>
		/// <param name="access">Optional. Open access mode ("READ_DATA",”WRITE_DATA”). Default is "READ_DATA".</param>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[HttpGet]
		[Route("fileopen")]
		[ResponseType(typeof(Guid))]
		public HttpResponseMessage GetFileOpen([FromUri]String path, String mode, String access)
		{
			// Mode and access names are matched case-insensitively, and Enum.Parse also accepts
			// numeric strings. A null or unknown name throws an ArgumentException-derived error,
			// which the filter turns into 400.
			Guid fileHandle = Connection.ServerDataManager.FileOpen(path, (FileMode)Enum.Parse(typeof(FileMode), mode, true), (FileAccess)Enum.Parse(typeof(FileAccess), access, true));
			// The returned Guid is the only handle to the open file. Read, write and close calls
			// must pass it back.
			return Request.CreateResponse(HttpStatusCode.OK, fileHandle);
		}
		
		/// <summary>
		/// Close file or resource
		/// </summary>
		/// <param name="fileHandle">Handle returned by FileOpen.</param>
		[MethodImpl(MethodImplOptions.NoInlining)]
        [HttpPut]
		[Route("fileclose")]
		[ResponseType(typeof(Boolean))]
		public HttpResponseMessage PutFileClose([FromUri]System.Guid fileHandle)
		{
			// The handle must come from FileOpen. After this call it should not be used for read
			// or write.
			Connection.ServerDataManager.FileClose(fileHandle);
			return Request.CreateResponse(HttpStatusCode.OK, true);
		}
		

		/// <summary>
		/// Write data to file
		/// </summary>
		/// <param name="fileHandle">Handle returned by FileOpen.</param>
		/// <param name="data">Data to write. byte will be uploaded in array</param>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[Route("filewrite")]
        [ResponseType(typeof(Boolean))]
        [HttpPut]
		public HttpResponseMessage PutFileWrite(Guid fileHandle, [FromBody]byte[] data)
		{
			// The bytes from the body are written through the given handle. The response is true
			// whenever no exception was thrown.
			Connection.ServerDataManager.FileWrite(fileHandle, data);
			return Request.CreateResponse(HttpStatusCode.OK, true);
		}
		

		/// <summary>
		/// Read data from file
		/// </summary>
		/// <param name="fileHandle">Handle returned by FileOpen.</param>
		/// <param name="count">Max number of bytes to read from the file or stream</param>
		/// <remarks>The number of bytes read may be less than the number requested.</remarks>
		/// <returns>Array of readed byte</returns>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[Route("fileread")]
		[ResponseType(typeof(byte[]))]
		[HttpGet]
		public HttpResponseMessage GetFileRead(Guid fileHandle,int count)
		{
			// The array may hold fewer than count bytes, so the client must check its length
			// rather than assume a full read.
			return Request.CreateResponse(HttpStatusCode.OK, Connection.ServerDataManager.FileRead(fileHandle, count));
		}
				
		/// <summary>
		/// Delete file
		/// </summary>
		/// <param name="path">Path to file or resource</param>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[HttpPut]
		[Route("filedelete")]
		[ResponseType(typeof(Boolean))]
		public HttpResponseMessage PutFileDelete(string path)
		{
			// The path is passed through as given, with no check here.
			Connection.ServerDataManager.FileDelete(path);
			return Request.CreateResponse(HttpStatusCode.OK, true);
		}		

		/// <summary>
		/// Copy file
		/// </summary>
		/// <param name="sourcePath">Path to file or resource. This file will be copy</param>
		/// <param name="destinationPath">Path to copy file</param>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[Route("filecopy")]
        [ResponseType(typeof(Boolean))]
		[HttpPut]
		public HttpResponseMessage PutFileCopy(String sourcePath, String destinationPath)
		{
			// Both paths reach the data manager unchanged. Any overwrite rule is decided there.
			Connection.ServerDataManager.FileCopy(sourcePath, destinationPath);
			return Request.CreateResponse(HttpStatusCode.OK, true);
		}
		
		/// <summary>
		/// Move file
		/// </summary>
		/// <param name="sourcePath">Path to file or resource. This file will be move</param>
		/// <param name="destinationPath">Path to move file</param>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[Route("filemove")]
        [ResponseType(typeof(Boolean))]
		[HttpPut]
		public HttpResponseMessage PutFileMove(String sourcePath, String destinationPath)
		{
			// The source and destination are forwarded as given. This returns true unless the move
			// throws.
			Connection.ServerDataManager.FileMove(sourcePath, destinationPath);
			return Request.CreateResponse(HttpStatusCode.OK, true);
		}
	}
}
