// 대역(stand-in): NAudio.Vorbis 패키지는 여기서 받을 수 없다.
// 같은 이름의 VorbisWaveReader가 OGG Vorbis 디코딩을 NVorbis 0.10.5에 맡긴다.
using System;
using NAudio.Wave;
using NVorbis;

namespace NAudio.Vorbis
{
	/// <summary>
	/// OGG Vorbis 파일을 IEEE float 샘플로 읽는 WaveStream
	/// </summary>
	public class VorbisWaveReader : WaveStream, ISampleProvider
	{
		private readonly VorbisReader reader;
		private readonly WaveFormat waveFormat;

		public VorbisWaveReader(string fileName)
		{
			reader = new VorbisReader(fileName);
			waveFormat = WaveFormat.CreateIeeeFloatWaveFormat(reader.SampleRate, reader.Channels);
		}

		public override WaveFormat WaveFormat
		{
			get { return waveFormat; }
		}

		public override long Length
		{
			get { return reader.TotalSamples * waveFormat.BlockAlign; }
		}

		public override long Position
		{
			get { return reader.SamplePosition * waveFormat.BlockAlign; }
			set { reader.SamplePosition = value / waveFormat.BlockAlign; }
		}

		public override int Read(byte[] buffer, int offset, int count)
		{
			var samples = new float[count / sizeof(float)];
			int read = Read(samples, 0, samples.Length);
			Buffer.BlockCopy(samples, 0, buffer, offset, read * sizeof(float));
			return read * sizeof(float);
		}

		public int Read(float[] buffer, int offset, int count)
		{
			return reader.ReadSamples(buffer, offset, count);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
				reader.Dispose();
			base.Dispose(disposing);
		}
	}
}
