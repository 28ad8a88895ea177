/*
 * A licence entry used during matching, with a weight, a score and a list of ProductNode matches.
 * Its two tests compare kind, year and signature against a node: one also requires the same month
 * and day, the other allows nearby dates.
 */
using System.Collections.Generic;
using ProductTree;
using Licensing6;

namespace Matching
{
    internal class CandidateItem : ProductLicense
    {
        internal int Weight;
        internal int Score;

        internal List<ProductNode> Matches;

        static internal int GetDefaultWeight()
        {
            return 1;
        }

        internal CandidateItem()
        {
            Matches = new List<ProductNode>();
            Kind = Weight = 0;
            Score = 0;
        }

        internal bool IsExactMatch(ProductNode node)
        {
            bool result = (Kind == node.Kind && Year == node.Year && Month == node.Month && Day == node.Day && Signature.Equals(node.FPS));
            return result;
        }

        /// <summary>
        /// Orders the two dates by month, so that min1 and max1 are the earlier month and its day,
        /// and min2 and max2 are the later month and its day. Example: 4/29 against 5/1 gives min1
        /// 4 and max2 1, which passes the next-month rule.
        /// </summary>
        internal bool IsNearMatch(ProductNode node)
        {
            bool result = (Kind == node.Kind && Year == node.Year && Signature.Equals(node.FPS));

            if (result)
            {
                int min1 = 0, min2 = 0, max1 = 0, max2 = 0;
                if (Month <= node.Month)
                {
                    min1 = Month;
                    max1 = Day;
                    min2 = node.Month;
                    max2 = node.Day;
                }
                else
                {
                    min1 = node.Month;
                    max1 = node.Day;
                    min2 = Month;
                    max2 = Day;
                }

                // When the earlier month value is above 20, only the two month values are
                // compared, within 2 of each other, and days are ignored.
                if (min1 > 20)
                    result = (min1 <= min2 ? min2 - min1 <= 2 : min1 - min2 <= 2);
                else
                {
                    // Same month: days within 2; one month apart: the later day must be 0 or 1;
                    // two months apart: the later day must be 0.
                    if (min1 == min2)
                        result = (max1 <= max2 ? max2 - max1 <= 2 : max1 - max2 <= 2);
                    else if ((min1 + 1) == min2)
                        result = (max2 == 0 || max2 == 1);
                    else if ((min1 + 2) == min2)
                        result = (max2 == 0);
                }

            }

            return result;
        }
    }
}
