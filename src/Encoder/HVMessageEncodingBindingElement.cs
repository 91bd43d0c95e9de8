/*
 * Wraps an existing WCF message encoding binding element so that the channel stack gets an
 * HVMessageEncoderFactory built around the inner element's encoder factory. The message version
 * and property lookups go straight to the inner element. Before building a channel factory or
 * listener, the element adds itself to the binding parameters, where the transport below looks for
 * its encoder.
 */
using System.ServiceModel;
using System.ServiceModel.Channels;

namespace MelsaVex.Helper.Encoder
{
    public class HVMessageEncodingBindingElement : MessageEncodingBindingElement
    {
        MessageEncodingBindingElement innerBindingElement;

        public HVMessageEncodingBindingElement(MessageEncodingBindingElement innerBindingElement)
        {
            this.innerBindingElement = innerBindingElement;
        }

        /// <summary>
        /// Static, so one querier is shared by every instance and every clone.
        /// </summary>
        public static IKeyQuerier KeyQuerier { get; set; }

        public override MessageVersion MessageVersion
        {
            get { return innerBindingElement.MessageVersion; }
            set { innerBindingElement.MessageVersion = value; }
        }

        public override MessageEncoderFactory CreateMessageEncoderFactory()
        {
            return new HVMessageEncoderFactory(innerBindingElement.CreateMessageEncoderFactory());
        }

        public override BindingElement Clone()
        {
            // The inner element is cloned too, so changing MessageVersion on a clone leaves the
            // original alone.
            return new HVMessageEncodingBindingElement((MessageEncodingBindingElement)innerBindingElement.Clone());
        }

        public override IChannelFactory<TChannel> BuildChannelFactory<TChannel>(BindingContext context)
        {
            context.BindingParameters.Add(this);
            return context.BuildInnerChannelFactory<TChannel>();
        }

        public override IChannelListener<TChannel> BuildChannelListener<TChannel>(BindingContext context)
        {
            context.BindingParameters.Add(this);
            return context.BuildInnerChannelListener<TChannel>();
        }

        public override bool CanBuildChannelListener<TChannel>(BindingContext context)
        {
            context.BindingParameters.Add(this);
            return context.CanBuildInnerChannelListener<TChannel>();
        }

        public override T GetProperty<T>(BindingContext context)
        {
            return innerBindingElement.GetProperty<T>(context);
        }
    }
}
