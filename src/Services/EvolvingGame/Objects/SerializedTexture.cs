/*
 * Texture width, height and raw bytes kept as serializable fields.
 */
using System;
using UnityEngine;

[Serializable]
public class SerializedTexture {
    [SerializeField]
    public int width;
    [SerializeField]
    public int height;
    [SerializeField]
    public byte[] bytes;
}
