/*
 * Declares the categories that log entries can be grouped under, including 全部.
 */
using System.Windows;

namespace ModbusClient
{
    public enum LogCategory { 全部, Modbus读取, HTTP推送, 报警推送, 系统信息, 重连 }
}
