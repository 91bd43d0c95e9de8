/*
 * Wraps the given factory's encoder in one HVMessageEncoder built at construction, returns that
 * same instance from Encoder on every call, and takes MessageVersion from it. With a null factory
 * no encoder is created.
 */
using System.Text;
using System.ServiceModel;
using System.ServiceModel.Channels;

namespace MelsaVex.Helper.Encoder
{
    internal class HVMessageEncoderFactory : MessageEncoderFactory
    {
        MessageEncoder myEncoder;

        public HVMessageEncoderFactory(MessageEncoderFactory factory) : base()
        {


            if (factory != null)
            {
                myEncoder = new HVMessageEncoder(factory.Encoder);
            }
            
        }

        public override MessageEncoder Encoder
        {
            get
            {
                return myEncoder;
            }
        }

        public override MessageVersion MessageVersion
        {
            get { return myEncoder.MessageVersion; }
        }
    }
}
