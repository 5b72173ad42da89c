/*
 * Holds static game-management helpers such as PauseGame.
 */
using UnityEngine;

using Ixvovik;

/**
 * 用于管理游戏中相关的组件，例如暂停组件，显示组件
 */
public class AppUtils
{
    public static void PauseGame()
    {
        ;
    }
}
