/// <summary>
/// 音频相关动作
/// </summary>
public class AudioAction
{
    /// <summary>
    /// 播放音频
    /// </summary>
    /// <param name="audioPath">音频的路径</param>
    /// <param name="isUI">0、是；1、否</param>
    public void PlayAudio(string audioPath, int isUI)
    {
        // isUI is inverted for Audio: 1 is passed as 0 and every other value as 1.
        Audio.PlaySound(audioPath, isUI == 1 ? 0 : 1);
    }

    /// <summary>
    /// 播放背景音乐
    /// </summary>
    public void PlayBgAudio()
    {
        Audio.PlayMusic(1);
    }

    /// <summary>
    /// 关闭背景音乐
    /// </summary>
    public void StopBgAudio()
    {
        Audio.StopMusic();
    }
}
