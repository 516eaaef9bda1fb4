/*
 * Checks that MaterialFactory's Get returns one cached material per shader, named "PostFX - " plus
 * the path's last part and marked DontSave. Get throws until that shader exists, and after Dispose
 * the old material is destroyed and a new one is made.
 */
using System;
using UnityEngine;
using UnityEngine.PostProcessing;
using Xunit;

public class MaterialFactoryTests
{
    [Fact]
    public void KeepsOneMaterialPerShaderUntilDisposed()
    {
        new Shader("Hidden/Post FX/Uber Shader");
        MaterialFactory factory = new MaterialFactory();
        Material material = factory.Get("Hidden/Post FX/Uber Shader");

        Assert.Same(material, factory.Get("Hidden/Post FX/Uber Shader"));
        Assert.Equal("PostFX - Uber Shader", material.name);
        Assert.Equal(HideFlags.DontSave, material.hideFlags);

        // The stub's Shader.Find sees only shaders already constructed, so this name fails until
        // the next line makes it.
        Assert.Throws<ArgumentException>(() => factory.Get("Hidden/Post FX/Unknown"));
        new Shader("Hidden/Post FX/Unknown");
        Assert.Equal("PostFX - Unknown", factory.Get("Hidden/Post FX/Unknown").name);

        factory.Dispose();
        Assert.True(material == null);
        Material remade = factory.Get("Hidden/Post FX/Uber Shader");
        Assert.NotSame(material, remade);
        Assert.False(remade == null);
    }
}
