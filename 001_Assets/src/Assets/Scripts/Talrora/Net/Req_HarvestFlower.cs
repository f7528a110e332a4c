/*
 * Reports a flower harvest through harvest_flower with four numeric fields. The fields are
 * bounds-checked, posted as key=value pairs and packed in one fixed order. ConnectPreprocess also
 * applies the harvest to data held in GameDataManager.
 */
using UnityEngine;

namespace Talrora.Net
{
    /// <summary>
    /// 花の収穫送信
    /// </summary>
    public class ReqHarvestFlower : ReqApiBase
    {
        public ReqHarvestFlower() : base() { }

        public override string ApiName { get { return "harvest_flower"; } }
        /// <summary>
        /// Returns false, whereas the other request classes shown alongside it return true.
        /// </summary>
        public override bool IsSync { get { return false; } }

        public uint item_template_id { get; set; }
        public int item_index_x_y { get; set; }
        public uint seed_id { get; set; }
        public uint time { get; set; }

        /// <summary>
        /// このKktNetRequestが正当な値を持っているかを検査
        /// </summary>
        /// <returns>trueの場合はこのKktNetRequestは正当</returns>
        public override bool IsValid()
        {
            if(base.IsValid() == false) return false;
            // Each field is checked against bounds spanning its whole type range, in the same
            // order used for the POST and pack fields.
            if(IsValid_uint(item_template_id, true, 0, uint.MaxValue) == false) return false;
            if(IsValid_int(item_index_x_y, true, int.MinValue, int.MaxValue) == false) return false;
            if(IsValid_uint(seed_id, true, 0, uint.MaxValue) == false) return false;
            if(IsValid_uint(time, true, 0, uint.MaxValue) == false) return false;

            return true;
        }

        /// <summary>
        /// POSTデータ文字列化
        /// </summary>
        /// <returns>POSTデータ文字列</returns>
        public override string ToPostData()
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            sb.Append(base.ToPostData());
            if(0 < sb.Length) sb.Append("&");
            // Fields are joined in the order item_template_id, item_index_x_y, seed_id, time, for
            // example "item_template_id=5&item_index_x_y=-3&seed_id=7&time=60" after any base
            // text.
            sb.Append("item_template_id=" + this.item_template_id);
            sb.Append("&");
            sb.Append("item_index_x_y=" + this.item_index_x_y);
            sb.Append("&");
            sb.Append("seed_id=" + this.seed_id);
            sb.Append("&");
            sb.Append("time=" + this.time);

            return sb.ToString();
        }

        public override object[] Pack()
        {
            System.Collections.Generic.List<object> array = new System.Collections.Generic.List<object>();
            array.AddRange(base.Pack());
            array.Add(this.item_template_id);
            array.Add(this.item_index_x_y);
            array.Add(this.seed_id);
            array.Add(this.time);

            return array.ToArray();
        }

        public override void Unpack(object[] obj, ref int __count)
        {
            base.Unpack(obj, ref __count);
            // Reads four slots in the exact order Pack wrote them; changing either order shifts
            // every later field.
            this.item_template_id = System.Convert.ToUInt32(obj[__count++]);
            this.item_index_x_y = System.Convert.ToInt32(obj[__count++]);
            this.seed_id = System.Convert.ToUInt32(obj[__count++]);
            this.time = System.Convert.ToUInt32(obj[__count++]);
        }

        /// <summary>
        /// Changes shared game data: one call adds exactly one to the harvest count and records one
        /// harvest for seed_id.
        /// </summary>
        protected override void ConnectPreprocess()
        {
            // Each store is touched only when GameDataManager already holds it; a null store is
            // skipped silently.
            if (GameDataManager.TotalInfo != null)
            {
                GameDataManager.TotalInfo.AddHarvestCount(1);
            }
            if (GameDataManager.PictureBookList != null)
            {
                // seed_id and time are passed to AddHarvestNum as int casts of the uint fields.
                GameDataManager.PictureBookList.AddHarvestNum((int)seed_id, (int)time);
            }
        }
    }
}
