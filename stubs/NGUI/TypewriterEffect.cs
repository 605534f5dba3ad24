// Stand-in for NGUI's TypewriterEffect as modified by the project: reveals its UILabel's text a character at a time
// (charsPerSecond, real time), then sends the message registered with RegCallBack to its GameObject. Play restarts
// on the label's current text; Stop halts without calling back.
using UnityEngine;

public class TypewriterEffect : MonoBehaviour
{
    public int charsPerSecond = 40;

    UILabel mLabel;
    string mText;
    int mOffset = 0;
    float mNextChar = 0f;
    bool mPlaying = true;
    GameObject mCallbackTarget;
    string mCallbackMethod;

    public void RegCallBack(GameObject target, string method)
    {
        mCallbackTarget = target;
        mCallbackMethod = method;
    }

    public void Play()
    {
        mText = null;
        mPlaying = true;
    }

    public void Stop()
    {
        mPlaying = false;
    }

    void Update()
    {
        if (!mPlaying) return;
        float now = Time.realtimeSinceStartup;
        if (mText == null)
        {
            if (mLabel == null) mLabel = GetComponent<UILabel>();
            mText = mLabel.text ?? "";
            mOffset = 0;
            mNextChar = now;
        }

        while (mOffset < mText.Length && mNextChar <= now)
        {
            float delay = 1f / Mathf.Max(1, charsPerSecond);
            char c = mText[mOffset];
            if (c == '.' || c == '\n' || c == '!' || c == '?') delay *= 4f;
            mNextChar += delay;
            mLabel.text = mText.Substring(0, ++mOffset);
        }

        if (mOffset >= mText.Length)
        {
            mPlaying = false;
            if (mCallbackTarget != null && !string.IsNullOrEmpty(mCallbackMethod))
                mCallbackTarget.SendMessage(mCallbackMethod, SendMessageOptions.DontRequireReceiver);
        }
    }
}
