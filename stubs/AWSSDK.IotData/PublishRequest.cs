// Stand-in for the AWS SDK's IoT Data package (AWSSDK.IotData), which the package registry here
// does not serve. The app only constructs a PublishRequest and never sends it.
namespace Amazon.IotData.Model
{
    public class PublishRequest
    {
    }
}
