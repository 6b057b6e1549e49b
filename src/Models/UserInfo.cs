/*
 * Holds one account's tier, expiry date, quotas and usage counters as loaded at login, and adds
 * computed properties for expiry checks and display text.
 */
using System;

namespace ModbusClient.Models
{
    public class UserInfo
    {
        public string Username { get; set; } = "";
        public string PermissionTier { get; set; } = "free";
        public DateTime? ExpireDate { get; set; }
        public int AiUsesRemaining { get; set; }
        public int ExportRemaining { get; set; }
        public int BoardsLimit { get; set; }
        public int ExportCount { get; set; }
        public int DownloadCount { get; set; }
        public DateTime CreatedAt { get; set; }
        public DateTime? LastQuotaReset { get; set; }

        /// <summary>
        /// A null ExpireDate means the account never expires, so this is false; the comparison uses
        /// local time, the same clock the login check uses.
        /// </summary>
        public bool IsExpired => ExpireDate.HasValue && ExpireDate.Value < DateTime.Now;

        public string ExpireDateStr => ExpireDate?.ToString("yyyy-MM-dd") ?? "永久";
        /// <summary>
        /// Any tier other than exactly "enterprise" or "pro", including differently cased or
        /// unknown values, displays as 免费版.
        /// </summary>
        public string TierDisplay => PermissionTier switch
        {
            "enterprise" => "旗舰版",
            "pro" => "专业版",
            _ => "免费版"
        };
    }
}
