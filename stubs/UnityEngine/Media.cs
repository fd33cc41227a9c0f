// Stand-in for the Unity engine: textures (pixels through SkiaSharp), sprites, the screen's picture
// (what the phone's camera shows) and WWW, a real HTTP POST through the proxy that http_proxy names.
using System;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using SkiaSharp;

namespace UnityEngine;

public static class Screen
{
    /// <summary>
    /// Unity's Screen.width and height are read-only properties of the device; here they are plain
    /// fields, 480 by 800 unless set.
    /// </summary>
    public static int width = 480, height = 800;
    internal static SKBitmap picture = new(width, height);

    // The host's `camera FILE`: the camera now shows that picture, stretched over the screen.
    public static void ShowPicture(string file)
    {
        picture = new SKBitmap(width, height);
        using (SKBitmap source = SKBitmap.Decode(file))
        using (SKCanvas canvas = new(picture))
            canvas.DrawBitmap(source, SKRect.Create(width, height));
    }
}

public class Texture2D : Object
{
    public SKBitmap bitmap;

    public Texture2D(int width, int height) => bitmap = new SKBitmap(Math.Max(width, 1), Math.Max(height, 1));

    public int width => bitmap.Width;
    public int height => bitmap.Height;

    // Screen coordinates start at the bottom left, as in Unity, which reads nothing past the texture's edge.
    public void ReadPixels(Rect source, int destX, int destY)
    {
        if (destX + source.width > width || destY + source.height > height) { Debug.LogError("Trying to read pixel out of bounds"); return; }
        using (SKCanvas canvas = new(bitmap))
            canvas.DrawBitmap(Screen.picture, SKRect.Create(source.x, Screen.height - source.y - source.height, source.width, source.height),
                SKRect.Create(destX, destY, source.width, source.height));
    }

    /// <summary>
    /// Empty here; Unity's Apply uploads changed pixels to the graphics card, while these pixels
    /// live only in the bitmap.
    /// </summary>
    public void Apply() { }

    public byte[] EncodeToJPG() => bitmap.Encode(SKEncodedImageFormat.Jpeg, 75).ToArray();

    public bool LoadImage(byte[] data)
    {
        SKBitmap decoded = data.Length == 0 ? null : SKBitmap.Decode(data);
        if (decoded == null) return false;
        bitmap = decoded;
        return true;
    }
}

public class Sprite : Object
{
    public Texture2D texture;

    /// <summary>
    /// rect and pivot are ignored, whereas Unity uses them to cut and anchor the sprite.
    /// </summary>
    public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
    {
        return new Sprite { texture = texture, name = texture.name };
    }
}

public class WWWForm
{
    internal readonly MultipartFormDataContent content = new();

    public void AddField(string fieldName, string value) => content.Add(new StringContent(value), fieldName);
    public void AddField(string fieldName, int value) => AddField(fieldName, value.ToString());
    public void AddBinaryData(string fieldName, byte[] contents, string fileName) => content.Add(new ByteArrayContent(contents), fieldName, fileName);
}

public class WWW
{
    private readonly Task request;
    public string text = "";
    public string error;

    public WWW(string url, WWWForm form) => request = Post(url, form);

    internal void Wait() => request.Wait();

    private async Task Post(string url, WWWForm form)
    {
        string proxy = Environment.GetEnvironmentVariable("http_proxy");
        HttpClientHandler handler = new HttpClientHandler { UseProxy = proxy != null, Proxy = proxy == null ? null : new WebProxy(proxy) };
        try
        {
            using (HttpClient client = new(handler) { Timeout = TimeSpan.FromSeconds(10) })
            {
                HttpResponseMessage response = await client.PostAsync(url, form.content);
                text = await response.Content.ReadAsStringAsync();
                if (!response.IsSuccessStatusCode) error = (int)response.StatusCode + " " + response.ReasonPhrase;
            }
        }
        catch (Exception e)
        {
            error = e.Message;
        }
    }
}
