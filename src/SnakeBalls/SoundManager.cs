/*
 * Keeps a static Instance and two AudioSources. When sound is on, effects play at volume 1 and
 * background at 0.4; when off, both are 0. Awake reads the on/off state from the PlayerPrefs key
 * "AudioState", which defaults to "open". Switch and SwitchEnd flip the state, save it and apply
 * it in the same way.
 */
using UnityEngine;

namespace SnakeBalls
{
    public class SoundManager : MonoBehaviour
    {
        #region 字段
        /// <summary>
        /// Set in Awake, so the most recently awakened SoundManager is the one reached.
        /// </summary>
        public static SoundManager Instance;

        public AudioSource source;
        public AudioSource bgSource;

        public AudioClip hitSound;
        public AudioClip rewardSound;

        /// <summary>
        /// Static, so every SoundManager shares one on/off state.
        /// </summary>
        private static bool isOpen;                   // 静音开关的初始化
        #endregion

        #region 方法
        private void Awake()
        {
            Instance = this;

            // Any stored value other than "open" counts as muted.
            isOpen = PlayerPrefs.GetString("AudioState", "open").Equals("open");
            Debug.Log(isOpen);
            source.volume = isOpen ? 1 : 0;

            bgSource.volume = isOpen ? 0.4f : 0;
        }
        /// <summary>
        /// 静音开关切换
        /// </summary>
        public void Switch()
        {
            if (isOpen)
            {
                PlayerPrefs.SetString("AudioState", "close");          // 存储状态 再次打开游戏时状态不变
                isOpen = false;
            }
            else
            {
                PlayerPrefs.SetString("AudioState", "open");
                isOpen = true;
            }
            source.volume = isOpen ? 1 : 0;
            bgSource.volume = isOpen ? 0.4f : 0;
        }        
        public void SwitchEnd()
        {
            if (isOpen)
            {
                PlayerPrefs.SetString("AudioState", "close");
                isOpen = false;
            }
            else
            {
                PlayerPrefs.SetString("AudioState", "open");
                isOpen = true;
            }
            source.volume = isOpen ? 1 : 0;
            bgSource.volume = isOpen ? 0.4f : 0;
        }

    }
    #endregion
}
