// Part of the server stand-in (see ../server.js): what the lesson and the courseware upload both
// use. The upload config (GET /api/v3/upload/config) hands out storage of this machine: its
// upload_host is a folder, where the add-in's storage replacement (stubs/Cloud) puts the files,
// and its cdn_host the address under which this stand-in serves them again. The licence check of
// Rain courseware always refuses.
'use strict';
const fs = require('fs');
const os = require('os');
const path = require('path');
const crypto = require('crypto');

module.exports = (ctx) => {
  const folder = path.join(os.tmpdir(), 'rain-stand-in-storage');

  ctx.api['GET /api/v3/upload/config'] = (req, body) => {
    const user = ctx.userOfRequest(req);
    if (!user) return { code: 40100, success: false, msg: 'Not signed in' };
    const bucket = String(body.type || '').replace(/[^\w-]/g, '');
    if (!bucket) return { code: 40000, success: false, msg: 'No upload type' };
    return {
      code: 0, success: true, msg: '', data: {
        provider: 'aliyun', bucket, upload_dir: `u${user.id}/`, cdn_host: `${ctx.baseUrl(req.host)}/storage/${bucket}/`,
        upload_host: folder, region: 'local', start_time: Math.floor(Date.now() / 1000), expire_time: 3600,
        credentials: { AccessKeyId: 'u' + user.id, AccessKeySecret: crypto.randomBytes(8).toString('hex'), SecurityToken: ctx.tokenOf(user) },
      },
    };
  };
  ctx.api['GET /storage/:bucket/:dir/:name'] = (req, body, params) => {
    const file = path.join(folder, params.bucket, params.dir, params.name);
    if (!file.startsWith(folder + path.sep) || !fs.existsSync(file)) return undefined;
    return ctx.raw(/\.png$/i.test(file) ? 'image/png' : 'image/jpeg', fs.readFileSync(file));
  };
  // A stored file of an address handed out above, if it is there.
  ctx.storedFile = (url) => {
    const m = /\/storage\/([\w-]+)\/([^/]+)\/([^/?]+)$/.exec(String(url || ''));
    const file = m && path.join(folder, m[1], m[2], m[3]);
    return file && fs.existsSync(file) ? file : null;
  };

  // Licence check of Rain courseware (Definations.Constants.API_RAIN_COURSEWARE_VERIFY): refused.
  ctx.api['POST /api/courseware/verify'] = (req, body) => {
    ctx.log(`courseware ${body.courseid} refused to user ${body.user_id}`);
    return ctx.ok({ Denied: true, courseid: body.courseid });
  };
};
