/*
 * Decoder option bits; each is a power of two, so they can be ORed together.
 */
namespace Elias
{
		public enum DecoderFlags
		{
				decoder_default = 0x0,
				decoder_stream = 0x1,
				decoder_preload = 0x2,
				decoder_verify = 0x4
		}

}
