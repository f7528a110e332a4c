/*
 * Names the line_time_bonus request; it carries no fields, so only the ReqApiBase data is
 * validated, posted and packed.
 */
using UnityEngine;

namespace Talrora.Net
{
    /// <summary>
    /// 区切りの良い時間にボーナス領収
    /// </summary>
    /// <description>
    /// 区切りの良い時間にボーナス領収
    /// </description>
    public class ReqLineTimeBonus : ReqApiBase
    {
        public ReqLineTimeBonus() : base() { }

        public override string ApiName { get { return "line_time_bonus"; } }
        public override bool IsSync { get { return true; } }
    }
}
