/*
 * Decoder result codes: zero means Success, and each later value is one error kind.
 */
namespace Elias
{
		public enum DecoderErrors
		{
				Success = 0,
				FileNotFound,
				UnknownFormat,
				InvalidFormat,
				Reading,
				UnsupportedBitDepth,
				InternalError,
				OutOfMemory,
				UnknownError,
				InvalidInput
		}

}
