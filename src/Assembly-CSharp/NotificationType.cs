/*
 * Notification kinds: Static or Dynamic; the UnityEngine import is not used here.
 */
using UnityEngine;

public enum NotificationType
{
	Static,
	Dynamic
}
