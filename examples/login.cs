/*
 * Logs in with the first two command-line arguments, then prints either the failure message and
 * exits 1, or the account's fields and exits 0.
 */
#:project ../src/ModbusClient.csproj
using ModbusClient.Services;

var (success, message, user) = await new AuthService().LoginAsync(args[0], args[1]);
if (!success || user == null)
{
    Console.WriteLine(message);
    return 1;
}
Console.WriteLine($"{user.Username} {user.TierDisplay} 到期: {user.ExpireDateStr}");
Console.WriteLine($"AI: {user.AiUsesRemaining} 导出剩余: {user.ExportRemaining} 板卡: {user.BoardsLimit} 导出: {user.ExportCount} 下载: {user.DownloadCount}");
return 0;
