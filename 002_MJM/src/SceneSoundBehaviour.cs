/*
 * Attaches one scene's sound set to a GameObject. The first successful call to addPathSounds or
 * addSoundFile creates the SceneSound and fixes m_name, and later calls add to that same set. The
 * asset bundle, clip and dispose calls return false until the set exists. On destroy, the sounds
 * it started are stopped and SoundManager's reference under m_name is cleared.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Assertions;
using Sound;

public class SceneSoundBehaviour : MonoBehaviour
{
    public string m_name;
    /// <summary>
    /// Becomes true after the first successful path or file add, and nothing here sets it back to
    /// false.
    /// </summary>
    private bool m_is_loaded = false;

    private SceneSound m_scene_sound = null;

    private void Start()
    {
    }

    private void Update()
    {
    }

    void OnDestroy()
    {
        if (m_scene_sound != null)
        {
            m_scene_sound.stopAllSounds();
        }
        // Runs even when no SceneSound was ever created; in that case m_name holds only what was
        // assigned to it from outside.
        SoundManager.clearSceneSoundRef(m_name);
    }

    public void loadSceneSound(string in_name, string in_load_path)
    {
        // A null path is ignored, which leaves the behaviour unloaded.
        if (in_load_path != null)
        {
            addPathSounds(in_name, in_load_path);
        }
    }

    public bool addPathSounds(string in_name, string in_load_path)
    {
        if (m_scene_sound == null)
        {
            // The name is taken only when the set is created, so a later call with a different
            // in_name does not rename it.
            m_name = in_name;

            m_scene_sound = new SceneSound();
        }
        if (m_scene_sound.addPathSounds(in_load_path))
        {
            m_is_loaded = true;
            return true;
        }
        else
        {
            return false;
        }
    }

    public bool addSoundFile(string in_name, string in_load_file)
    {
        if (m_scene_sound == null)
        {
            m_name = in_name;

            m_scene_sound = new SceneSound();
        }
        if (m_scene_sound.addSoundFile(in_load_file))
        {
            m_is_loaded = true;
            return true;
        }
        else
        {
            return false;
        }
    }

    public bool addAssetBundleSounds(AssetBundle in_bundle, List<string> in_dst_name_list)
    {
        if (m_scene_sound == null)
        {
            return false;
        }

        // Returns true once the set exists, whatever the inner add reports.
        m_scene_sound.addAssetBundleSounds(in_bundle, in_dst_name_list);
        return true;
    }

    //@引数AudioClipの追加
    public bool addAudioClip(AudioClip in_clip)
    {
        if (m_scene_sound == null)
        {
            return false;
        }
        m_scene_sound.addAudioClip(in_clip);
        return true;
    }

    public bool disposeSound(string in_sound_name)
    {
        if (m_scene_sound == null)
        {
            return false;
        }

        return m_scene_sound.disposeSound(in_sound_name);
    }

    public SceneSound getSceneSoundRef()
    {
        return m_scene_sound;
    }

    public bool isLoaded()
    {
        return m_is_loaded;
    }
}
