/*
 * Plays and stops three fixed OGG sounds through one AudioPlayer mixer. Each Play opens a fresh
 * reader on the file, wraps it as a sample provider, and stores it in the field for that sound
 * type before passing it to the mixer. Stop passes the most recently stored provider for that type
 * back to the player. Dispose releases only the player.
 */
using NAudio.Wave;
using NAudio.Vorbis;
using FENVETIA.SlimeAI.Scene;

namespace FENVETIA.SlimeAI.Sound
{
    public class SoundManager
    {
		// OGG 오디오 리더
        VorbisWaveReader backgroundReader;
        VorbisWaveReader slimeRespawnReader;
        VorbisWaveReader slimeTakeGroundReader;
		// 샘플 프로바이더
        ISampleProvider bgmProvider;
        ISampleProvider slimeRespawnProvider;
        ISampleProvider slimeTakeGroundProvider;
       
		// 오디오 플레이어 - 오디오 패킷 파이프라인
		readonly AudioPlayer Player = new AudioPlayer();

        public SoundManager()
        {
           
        }

		/// <summary>
		/// 사운드를 재생시킴
		/// </summary>
		/// <param name="type">재생시킬 사운드</param>
        public void Play(SoundType type)
        {
            // A new reader is opened on every call, so repeated Play calls mix overlapping copies,
            // and each field keeps only the newest provider.
            switch (type)
            {
                case SoundType.BackGround:
                    backgroundReader = new VorbisWaveReader("Resource/Sounds/Background.ogg");
                    bgmProvider = backgroundReader.ToSampleProvider();
                    Player.PlaySound(bgmProvider);
                    break;
                case SoundType.SlimeRespawn:
                    slimeRespawnReader = new VorbisWaveReader("Resource/Sounds/Respawn.ogg");
                    slimeRespawnProvider = slimeRespawnReader.ToSampleProvider();
                    Player.PlaySound(slimeRespawnProvider);
                    break;
				case SoundType.TakeGround:
					slimeTakeGroundReader = new VorbisWaveReader("Resource/Sounds/TakeGround.ogg");
					slimeTakeGroundProvider = slimeTakeGroundReader.ToSampleProvider();
					Player.PlaySound(slimeTakeGroundProvider);
					break;
                // None and any other value play nothing.
                default:
                    break;
            }
        }

		/// <summary>
		/// 사운드를 정지시킴
		/// </summary>
		/// <param name="type">정지할 사운드</param>
        public void Stop(SoundType type)
        {          
            switch (type)
            {
                case SoundType.BackGround:
					// bgm Provider가 null이 아니라면
                    if (bgmProvider != null)
                    {
						// bgm 정지
                        Player.StopSound(bgmProvider);
                    }
                    break;
                case SoundType.SlimeRespawn:
					Player.StopSound(slimeRespawnProvider);
                    break;
				case SoundType.TakeGround:
					Player.StopSound(slimeTakeGroundProvider);
					break;
                default:
                    break;
            }

        }
		/// <summary>
		/// 사운드를 일시정지시킴
		/// </summary>
		/// <param name="type">일시정지시킬 사운드</param>
        public void Pause(SoundType type)
        {
        }

		/// <summary>
		/// 사운드 자원을 해제함
		/// </summary>
        public void Dispose()
        {
            // Disposing the player releases its wave output device.
            Player.Dispose();
        }
    }

}
