/*
 * Declares callback signatures that hand back a loaded Unity object, text, GameObject, texture,
 * audio clip or raw bytes, plus an internal enum of resource kinds numbered from 0.
 */
namespace UnityFramework.Resource
{
	public delegate void OnReqObjectCallback (UnityEngine.Object obj);
	public delegate void OnReqTextCallback (string text);
	public delegate void OnReqGameObjectCallback (UnityEngine.GameObject obj);
	public delegate void OnReqTextureCallback (UnityEngine.Texture tex);
	public delegate void OnReqAudioCallback (UnityEngine.AudioClip audioClip);
	public delegate void OnDownloadResCallback (byte[] bytes);

	enum UFResourceObjectType {Text = 0, Scene, GameObject, Texture, Audio, Animation, Mesh, Download, Object};
}
