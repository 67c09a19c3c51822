// Plain stand-in for the console's online servers: the Subscriber service, kept in memory.
using System.Collections.Generic;

/// <summary>
/// Contents posted to topics, each with a content id; a get returns, for each topic asked, its
/// latest contents up to the size asked (0: all), oldest first; a delete takes the owner's
/// content off the topics named.
/// </summary>
public class NexSubscriberServer : NexDataStoreServer
{
    public const uint NET_ERR_SUBSCRIBER_NOT_FOUND = 0x106004;

    private List<WiiUNexPlugin.WUNP_SUBSCRIBERCONTENT> m_Contents = new List<WiiUNexPlugin.WUNP_SUBSCRIBERCONTENT>();
    private ulong m_LastContentId;

    public override NexAnswer Answer(NexRequest request)
    {
        switch (request.asyncNum)
        {
            case WiiUNexPlugin.WUNP_ASYNCRESULT_NUM.WUNP_ASYNCRESULT_NUM_SUBSCRIBER_POSTCONTENT:
                WiiUNexPlugin.WUNP_POSTCONTENT_PARAM post = (WiiUNexPlugin.WUNP_POSTCONTENT_PARAM)request.args[0];
                WiiUNexPlugin.WUNP_SUBSCRIBERCONTENT content = new WiiUNexPlugin.WUNP_SUBSCRIBERCONTENT();
                content.contentId = ++m_LastContentId;
                content.principalId = request.principalId;
                content.topics = new List<uint>(post.topics);
                content.message = post.message;
                m_Contents.Add(content);
                return NexAnswer.Of(content.contentId);
            case WiiUNexPlugin.WUNP_ASYNCRESULT_NUM.WUNP_ASYNCRESULT_NUM_SUBSCRIBER_GETCONTENTS:
                List<List<WiiUNexPlugin.WUNP_SUBSCRIBERCONTENT>> found = new List<List<WiiUNexPlugin.WUNP_SUBSCRIBERCONTENT>>();
                foreach (WiiUNexPlugin.WUNP_GETCONTENT_PARAM get in (List<WiiUNexPlugin.WUNP_GETCONTENT_PARAM>)request.args[0])
                {
                    List<WiiUNexPlugin.WUNP_SUBSCRIBERCONTENT> topic = m_Contents.FindAll(c => c.topics.Contains(get.topic));
                    found.Add((get.size == 0 || topic.Count <= get.size ? topic : topic.GetRange(topic.Count - (int)get.size, (int)get.size)).ConvertAll(Copy));
                }
                return NexAnswer.Of(found);
            case WiiUNexPlugin.WUNP_ASYNCRESULT_NUM.WUNP_ASYNCRESULT_NUM_SUBSCRIBER_DELETECONTENT:
                List<uint> topics = (List<uint>)request.args[0];
                int index = m_Contents.FindIndex(c => c.contentId == (ulong)request.args[1] && c.principalId == request.principalId && c.topics.Exists(topics.Contains));
                if (index < 0)
                {
                    return NexAnswer.Error(NET_ERR_SUBSCRIBER_NOT_FOUND);
                }
                m_Contents[index].topics.RemoveAll(topics.Contains);
                if (m_Contents[index].topics.Count == 0)
                {
                    m_Contents.RemoveAt(index);
                }
                return new NexAnswer();
        }
        return base.Answer(request);
    }

    private static WiiUNexPlugin.WUNP_SUBSCRIBERCONTENT Copy(WiiUNexPlugin.WUNP_SUBSCRIBERCONTENT content)
    {
        content.topics = new List<uint>(content.topics);
        return content;
    }
}
