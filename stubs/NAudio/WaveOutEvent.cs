// 대역(stand-in): NAudio의 WaveOutEvent는 winmm.dll로 사운드 장치에 재생하는데, 여기에는 둘 다 없다.
// 이 대역은 백그라운드 스레드에서 재생 속도에 맞춰 샘플을 당겨 오고,
// 환경 변수 SLIMEAI_WAVE_OUT이 파일을 가리키면 재생한 소리를 그 WAV 파일에 쓴다.
using System;
using System.Diagnostics;
using System.Threading;

namespace NAudio.Wave
{
	/// <summary>
	/// 사운드 장치 대역
	/// </summary>
	public class WaveOutEvent : IWavePlayer
	{
		private IWaveProvider waveProvider;
		private WaveFileWriter writer;
		private Thread thread;
		private volatile PlaybackState playbackState = PlaybackState.Stopped;

		public event EventHandler<StoppedEventArgs> PlaybackStopped;

		/// <summary>
		/// 장치 음량. 재생하는 샘플은 바꾸지 않는다.
		/// </summary>
		public float Volume { get; set; } = 1.0f;

		public PlaybackState PlaybackState
		{
			get { return playbackState; }
		}

		public WaveFormat OutputWaveFormat
		{
			get { return waveProvider.WaveFormat; }
		}

		public void Init(IWaveProvider waveProvider)
		{
			this.waveProvider = waveProvider;
			string path = Environment.GetEnvironmentVariable("SLIMEAI_WAVE_OUT");
			if (!string.IsNullOrEmpty(path))
				writer = new WaveFileWriter(path, waveProvider.WaveFormat);
		}

		public void Play()
		{
			playbackState = PlaybackState.Playing;
			if (thread != null)
				return;
			thread = new Thread(PlaybackThread) { IsBackground = true };
			thread.Start();
		}

		public void Pause()
		{
			playbackState = PlaybackState.Paused;
		}

		public void Stop()
		{
			playbackState = PlaybackState.Stopped;
		}

		/// <summary>
		/// 0.1초씩 샘플을 당겨 와서, 재생한 길이가 실제 흐른 시간을 앞서면 기다린다.
		/// </summary>
		private void PlaybackThread()
		{
			WaveFormat format = waveProvider.WaveFormat;
			var buffer = new byte[format.AverageBytesPerSecond / 10 / format.BlockAlign * format.BlockAlign];
			var clock = Stopwatch.StartNew();
			double played = 0;
			Exception exception = null;
			try
			{
				while (playbackState != PlaybackState.Stopped)
				{
					if (playbackState == PlaybackState.Paused)
					{
						clock.Stop();
						Thread.Sleep(10);
						continue;
					}
					clock.Start();
					int read = waveProvider.Read(buffer, 0, buffer.Length);
					if (read == 0)
						break;
					if (writer != null)
					{
						writer.Write(buffer, 0, read);
						writer.Flush();
					}
					played += (double)read / format.AverageBytesPerSecond;
					int wait = (int)((played - clock.Elapsed.TotalSeconds) * 1000);
					if (wait > 0)
						Thread.Sleep(wait);
				}
			}
			catch (Exception e)
			{
				exception = e;
			}
			playbackState = PlaybackState.Stopped;
			thread = null;
			if (PlaybackStopped != null)
				PlaybackStopped(this, new StoppedEventArgs(exception));
		}

		public void Dispose()
		{
			Stop();
			Thread playing = thread;
			if (playing != null)
				playing.Join();
			if (writer != null)
				writer.Dispose();
			writer = null;
		}
	}
}
