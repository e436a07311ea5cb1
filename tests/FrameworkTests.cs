using System;
using System.Collections;
using System.IO;
using System.Reflection;
using UnityEngine;
using UnityFramework.Resource;
using UnityFramework.Runtime;
using Xunit;

/// <summary>
/// The library's loading, cancelling, reference counting, instancing, pooling and shared
/// materials, driven through its public API and the engine's frame loop on files in a temp folder.
/// </summary>
public class FrameworkTests : IDisposable
{
    /// <summary>
    /// xUnit makes a new instance for each test, so each test gets a new folder, which Dispose
    /// removes along with its files.
    /// </summary>
    private readonly string m_dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "uf-" + Guid.NewGuid().ToString("N"))).FullName;

    public void Dispose()
    {
        Directory.Delete(m_dir, true);
    }

    /// <summary>
    /// A null content writes nothing, giving the address of a missing file or of one written by
    /// other means.
    /// </summary>
    private string Write(string name, string content)
    {
        string path = Path.Combine(m_dir, name);
        if (content != null)
        {
            File.WriteAllText(path, content);
        }
        return "file://" + path;
    }

    /// <summary>
    /// Three frames are enough for a file load to finish in these tests; if it has not, the texture
    /// is null.
    /// </summary>
    private static Texture LoadTexture(string url)
    {
        Texture tex = null;
        UFResource.ReqTexture(url, t => tex = t);
        GameFixture.Tick(3);
        return tex;
    }

    [Fact]
    public void LoadByAddressServesEveryTypeFromFilesAndBundles()
    {
        string text = null;
        byte[] bytes = null;
        Texture tex = null;
        GameObject go = null;
        AudioClip clip = null;
        UnityEngine.Object obj = null;
        File.WriteAllBytes(Path.Combine(m_dir, "data.bin"), new byte[] { 1, 2, 255 });

        // Even for a file the callback waits for frames: the id is not "0" and the text is still
        // null.
        string id = UFResource.ReqText(Write("hello.txt", "hello"), t => text = t);
        // DownloadResource hands over the raw bytes, 255 included.
        UFResource.DownloadResource(Write("data.bin", null), b => bytes = b);
        UFResource.ReqTexture(Write("icon.bundle", "Texture\n"), t => tex = t);
        UFResource.ReqGameObject(Write("cube.bundle", "GameObject\n"), g => go = g);
        UFResource.ReqAudio(Write("click.bundle", "AudioClip\n"), a => clip = a);
        UFResource.ReqObject(Write("thing.bundle", "Object\n"), o => obj = o);
        Assert.NotEqual("0", id);
        Assert.Null(text);
        GameFixture.Tick(3);

        Assert.Equal("hello", text);
        Assert.Equal(new byte[] { 1, 2, 255 }, bytes);
        // Each asset is named after its file, without the extension.
        Assert.Equal("icon", tex.name);
        Assert.Equal("cube", go.name);
        Assert.Equal("click", clip.name);
        Assert.Equal("thing", obj.name);
        // Reads private fields by name through reflection, so renaming them breaks this check. No
        // decompress task may be left once the loads are done.
        object decompressMgr = typeof(UFResource).GetField("m_ufDecompressMgr", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
        Assert.Empty((IList)decompressMgr.GetType().GetField("m_taskList", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(decompressMgr));
    }

    [Fact]
    public void CancelReqResourceStopsOnlyTheCancelledCallback()
    {
        string url = Write("cancel.txt", "left");
        string cancelled = null;
        string kept = null;
        string id = UFResource.ReqText(url, t => cancelled = t);
        UFResource.ReqText(url, t => kept = t);

        // Both requests are for one address, yet cancelling the first id stops only its callback.
        UFResource.CancelReqResource(id);
        GameFixture.Tick(3);

        Assert.Null(cancelled);
        Assert.Equal("left", kept);
    }

    [Fact]
    public void ResourceRefsKeepAnEntryThroughClearingUntilAllAreReleased()
    {
        string url = Write("refs.bundle", "Texture\n");
        Texture tex = LoadTexture(url);
        Texture again = null;
        // Adding two refs and releasing one leaves one, which keeps the entry through a clear.
        UFResource.AddResourceObjRef(tex);
        UFResource.AddResourceObjRef(tex);
        UFResource.ReleaseResourceObjRef(tex);

        UFResource.ClearUnusedResourceObject();
        Assert.True(tex != null);
        // The kept entry answers at once, with id "0" and the same object.
        Assert.Equal("0", UFResource.ReqTexture(url, t => again = t));
        Assert.Same(tex, again);

        // The last release lets the clear destroy the texture, and the next request loads a new
        // one.
        UFResource.ReleaseResourceObjRef(tex);
        UFResource.ClearUnusedResourceObject();
        Assert.True(tex == null);
        Assert.NotEqual("0", UFResource.ReqTexture(url, t => again = t));
        GameFixture.Tick(3);
        Assert.True(again != null);
        Assert.NotSame(tex, again);
    }

    [Fact]
    public void SetDebugSwitchesLoadLogging()
    {
        string loud = Write("loud.txt", "l");
        // Log output is caught from Console.Out and restored in finally, so the console is
        // restored even when the test fails.
        StringWriter log = new StringWriter();
        TextWriter console = Console.Out;
        Console.SetOut(log);
        try
        {
            UFResource.SetDebug(false);
            UFResource.ReqText(Write("quiet.txt", "q"), t => { });
            GameFixture.Tick(3);
            UFResource.SetDebug(true);
            UFResource.ReqText(loud, t => { });
            GameFixture.Tick(3);
        }
        finally
        {
            Console.SetOut(console);
        }

        Assert.DoesNotContain("quiet.txt", log.ToString());
        // With debugging on, each finished load logs its type and address.
        Assert.Contains("UFResource::OnLoadedResource Text&&" + loud, log.ToString());
    }

    [Fact]
    public void DeInitDropsTheCacheWhileASecondInitKeepsIt()
    {
        string url = Write("kept.txt", "kept");
        string text = null;
        UFResource.ReqText(url, t => text = t);
        GameFixture.Tick(3);

        // Calling Init again keeps the cache, so the request is answered at once.
        UFResource.Init("");
        Assert.Equal("0", UFResource.ReqText(url, t => text = t));

        // After DeInit and one Update the cache is gone: the request gets a new id and calls back
        // only after frames run.
        UFResource.DeInit();
        UFResource.Update(Time.time);
        text = null;
        Assert.NotEqual("0", UFResource.ReqText(url, t => text = t));
        Assert.Null(text);
        GameFixture.Tick(3);
        Assert.Equal("kept", text);
    }

    [Fact]
    public void InstantiateHoldsTheSourceAssetUntilTheCopyIsDestroyed()
    {
        string url = Write("unit.bundle", "GameObject\n");
        GameObject prefab = null;
        UFResource.ReqGameObject(url, g => prefab = g);
        GameFixture.Tick(3);

        GameObject copy = UFRuntime.Instantiate(prefab) as GameObject;
        // While the copy lives, clearing keeps its source asset.
        UFResource.ClearUnusedResourceObject();
        Assert.True(prefab != null);
        Assert.NotSame(prefab, copy);

        // Destroying the copy releases the source, so the clear destroys both and a new request
        // loads again.
        UFRuntime.Destroy(copy);
        UFResource.ClearUnusedResourceObject();
        Assert.True(copy == null);
        Assert.True(prefab == null);
        Assert.NotEqual("0", UFResource.ReqGameObject(url, g => prefab = g));
    }

    [Fact]
    public void PooledObjectIsHiddenOnDestroyReusedAndDestroyedByClearObjectPool()
    {
        GameObject source = new GameObject("pooled");
        // With true the copy is pooled. Destroying it hides it, and the next pooled Instantiate of
        // the same source gives it back.
        GameObject first = UFRuntime.Instantiate(source, true);
        Assert.True(first.activeSelf);

        UFRuntime.Destroy(first);
        Assert.True(first != null);
        Assert.False(first.activeSelf);
        Assert.Same(first, UFRuntime.Instantiate(source, true));

        UFRuntime.Destroy(first);
        // ClearObjectPool destroys the hidden pooled object.
        UFRuntime.ClearObjectPool();
        Assert.True(first == null);
    }

    [Fact]
    public void GetMaterialSharesByTextureAndShaderButNotWithAUniqueId()
    {
        Texture tex = LoadTexture(Write("mat.bundle", "Texture\n"));
        // A new shader name for each test keeps materials made by other tests out of the cache.
        Shader shader = Shader.Find("UFTest/" + Guid.NewGuid());

        Material shared = UFRuntime.GetMaterial(tex, shader);
        // A unique id gives a material of its own, which can be destroyed alone while the shared
        // one stays.
        Material own = UFRuntime.GetMaterial(tex, shader, "own");
        Assert.Same(shared, UFRuntime.GetMaterial(tex, shader));
        Assert.NotSame(shared, own);
        Assert.Same(tex, shared.mainTexture);

        UFRuntime.Destroy(own);
        Assert.True(own == null);
        Assert.True(shared != null);
    }

    [Fact]
    public void RequestsForOneKeyShareOneDownloadAndALoadedKeyIsAnsweredAtOnce()
    {
        string url = Write("shared.bundle", "Texture\n");
        Texture first = null;
        Texture second = null;
        Texture cached = null;
        string id1 = UFResource.ReqTexture(url, t => first = t);
        // The file is deleted before the second request, so the texture that request gets can only
        // come from the first request's download.
        File.Delete(Path.Combine(m_dir, "shared.bundle"));
        string id2 = UFResource.ReqTexture(url, t => second = t);
        Assert.NotEqual("0", id1);
        Assert.NotEqual("0", id2);
        Assert.NotEqual(id1, id2);
        GameFixture.Tick(3);

        Assert.True(first != null);
        Assert.Same(first, second);
        // Once loaded, the key answers at once with id "0".
        Assert.Equal("0", UFResource.ReqTexture(url, t => cached = t));
        Assert.Same(first, cached);
    }

    [Fact]
    public void MissingFileIsTriedSixTimesThenFailsWithoutCallbackAndTheNextRequestLoadsItAgain()
    {
        string sixth = null;
        string seventh = null;
        UFResource.ReqText(Write("sixth.txt", null), t => sixth = t);
        UFResource.ReqText(Write("seventh.txt", null), t => seventh = t);

        // The first file appears after four frames and is found within the next one. The second
        // appears only after five frames, when its tries are used up, so ten more frames bring no
        // callback.
        GameFixture.Tick(4);
        Write("sixth.txt", "found");
        GameFixture.Tick(1);
        Write("seventh.txt", "late");
        GameFixture.Tick(10);

        Assert.Equal("found", sixth);
        Assert.Null(seventh);
        // A new request starts over and finds the file within two frames.
        UFResource.ReqText(Write("seventh.txt", null), t => seventh = t);
        GameFixture.Tick(2);
        Assert.Equal("late", seventh);
    }

    [Fact]
    public void PoolKeepsFlaggedAndUsedObjectsAndDestroysIdleOnesAfter900Seconds()
    {
        GameObject source = new GameObject("idle");
        GameObject used = UFRuntime.Instantiate(source, true);
        GameObject idle = UFRuntime.Instantiate(source, true);
        GameObject kept = UFRuntime.Instantiate(source, true);
        // The flag keeps this object through ClearObjectPool.
        UFRuntime.DontDestroyWhenClearObjectPool(kept);
        UFRuntime.Destroy(kept);
        UFRuntime.Destroy(idle);

        // 600 s hidden keeps the object. 901 s in all is past 900 and destroys it, while the
        // active copy stays.
        GameFixture.Tick(1, 600f);
        Assert.True(idle != null);
        GameFixture.Tick(1, 301f);
        Assert.True(idle == null);
        Assert.True(used != null && used.activeSelf);
        UFRuntime.ClearObjectPool();
        Assert.True(kept != null);
        // The flagged object survived and is handed out again.
        Assert.Same(kept, UFRuntime.Instantiate(source, true));
    }

    [Fact]
    public void SharedMaterialAndItsTextureLiveUntilTheLastHolderReleases()
    {
        Texture tex = LoadTexture(Write("held.bundle", "Texture\n"));
        Shader shader = Shader.Find("UFTest/" + Guid.NewGuid());
        Material first = UFRuntime.GetMaterial(tex, shader);
        // Both calls return the same shared material, which now has two holders.
        Material second = UFRuntime.GetMaterial(tex, shader);

        // The first Destroy only drops one holder, so the material and its texture stay.
        UFRuntime.Destroy(first);
        UFResource.ClearUnusedResourceObject();
        Assert.True(second != null);
        Assert.True(tex != null);

        // The last Destroy destroys the material, and the clear can then drop the texture.
        UFRuntime.Destroy(second);
        Assert.True(second == null);
        UFResource.ClearUnusedResourceObject();
        Assert.True(tex == null);
    }

    [Fact]
    public void AutoClearRunsOncePastItsPeriodAndDropsOnlyOldUnreferencedEntries()
    {
        // Init and a clear start the test from an empty cache. The switch is static, so finally
        // turns it off again for other tests.
        UFResource.Init(string.Empty);
        UFResource.ClearUnusedResourceObject();
        UFResource.UFResourceConfig.AutoClearResourcePool = true;
        try
        {
            Texture old = LoadTexture(Write("old.bundle", "Texture\n"));
            Texture held = LoadTexture(Write("kept.bundle", "Texture\n"));
            // The old entry has no refs left from the start, while the held one keeps a ref.
            UFResource.AddResourceObjRef(old);
            UFResource.ReleaseResourceObjRef(old);
            UFResource.AddResourceObjRef(held);
            GameFixture.Tick(1, 200f);
            // Loaded 200 s later, the young entry also ends with no refs.
            Texture young = LoadTexture(Write("young.bundle", "Texture\n"));
            UFResource.AddResourceObjRef(young);
            UFResource.ReleaseResourceObjRef(young);
            Assert.True(old != null);

            // After 150 s more, the old entry, idle 350 s, is dropped. The young one, idle 150 s,
            // stays, and so does the held one.
            GameFixture.Tick(1, 150f);

            Assert.True(old == null);
            Assert.True(young != null);
            Assert.True(held != null);
            // Releasing the last ref here lets later clears drop this entry.
            UFResource.ReleaseResourceObjRef(held);
        }
        finally
        {
            UFResource.UFResourceConfig.AutoClearResourcePool = false;
        }
    }
}
