/*
 * Declares an empty class in the Api namespace with no members.
 */
using UnityEngine;

namespace Api
{
    public class ApiDebug
    {
    }
}
