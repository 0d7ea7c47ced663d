using NAudio.Wave;
using System;
using NAudio.Wave.SampleProviders;

namespace FENVETIA.SlimeAI.Sound
{
	/// <summary>
	/// 오디오 플레이어
	/// 오디오를 플레이리스트에 추가됨과 동시에 재생시킴
	/// </summary>
    public class AudioPlayer
    {
		private IWavePlayer waveOutDevice;
		/// <summary>
		/// The mixer is fixed at 44100 Hz stereo float. Only the channel count of inputs is
		/// converted; sample rates are not.
		/// </summary>
		private MixingSampleProvider sampleProvider;
        public AudioPlayer()
        {
			// wave 출력 장치를 만듦
			waveOutDevice = new WaveOutEvent();
			// 믹싱 샘플 프로바이더를 만듦 
			sampleProvider = new MixingSampleProvider(WaveFormat.CreateIeeeFloatWaveFormat(44100, 2));
			// ReadFully makes the mixer return silence when it has no inputs. The device keeps
			// playing, so later sounds start without another Play.
			sampleProvider.ReadFully = true;

			// 샘플 파이프 라인을 wave 출력 장치에 연결
			waveOutDevice.Init(sampleProvider);
			// 버퍼를 띄우자마자 바로 재생한다.
			waveOutDevice.Play();
        	waveOutDevice.Volume = 0.5f;
        }

		/// <summary>
		/// 오디오를 재생시킴
		/// </summary>
		/// <param name="provider">재생시킬 샘플 프로바이더</param>
        public void PlaySound(ISampleProvider provider)
        {
			AddMixerInput(provider);
        }

		/// <summary>
		/// 오디오를 정지시킴
		/// </summary>
		/// <param name="provider">정지시킬 샘플 프로바이더</param>
        public void StopSound(ISampleProvider provider)
        {
			sampleProvider.RemoveMixerInput(provider);
        }

		/// <summary>
		/// 오디오 플레이어의 자원을 해제함
		/// </summary>
        public void Dispose()
        {
          // Only the output device is released; the mixer and its inputs are left as they are.
          waveOutDevice.Dispose();
        }

		/// <summary>
		/// MixingSampleProvider에 ISampleProvider를 추가함
		/// </summary>
		/// <param name="input">추가할 입력</param>
        private void AddMixerInput(ISampleProvider input)
        {
			sampleProvider.AddMixerInput(ConvertToRightChannelCount(input));
        }

		/// <summary>
		/// 입력의 채널 수를 믹서의 채널 수에 맞춤 (모노는 스테레오로 전환됨)
		/// </summary>
		/// <param name="input">전환할 입력</param>
        private ISampleProvider ConvertToRightChannelCount(ISampleProvider input)
        {
            // Matching channel counts pass through, and mono becomes stereo. Any other pair throws
            // NotImplementedException.
            if (input.WaveFormat.Channels == sampleProvider.WaveFormat.Channels)
            {
                return input;
            }
            if (input.WaveFormat.Channels == 1 && sampleProvider.WaveFormat.Channels == 2)
            {
                return new MonoToStereoSampleProvider(input);
            }
            throw new NotImplementedException("Not yet implemented this channel count conversion");
        }
    }

}
