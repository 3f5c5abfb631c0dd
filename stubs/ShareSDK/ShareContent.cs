// Stand-in for cn.sharesdk.unity3d.ShareContent (ShareSDK for Unity): the text, title, image and type of a share.
namespace cn.sharesdk.unity3d
{
    public class ShareContent
    {
        string text;
        string title;
        string imagePath;
        int shareType;

        public void SetText(string text) { this.text = text; }
        public void SetTitle(string title) { this.title = title; }
        public void SetImagePath(string imagePath) { this.imagePath = imagePath; }
        public void SetShareType(int shareType) { this.shareType = shareType; }
    }
}
