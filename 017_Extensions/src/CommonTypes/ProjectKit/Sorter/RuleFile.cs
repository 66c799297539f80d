/*
 * Configuration rule that declares no members beyond those of ConfigurationRule.
 */
namespace Extensions.CommonTypes.ProjectKit.Sorter
{
    public class RuleFile : ConfigurationRule
    {
    }
}
