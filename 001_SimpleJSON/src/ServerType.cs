/*
 * Defines an enumeration of three named server targets, valued zero through two.
 */
using UnityEngine;
using System.Security.Cryptography;
using SimpleJSON;

public enum ServerType
{
	local_server_for_web, OBVITO_test_server, ralmelia_web_server
};
