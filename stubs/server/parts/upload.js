// Part of the server stand-in (see ../server.js): the upload of courseware. The upload config
// names the cloud storage the add-in puts its pictures to (the storage stand-ins in stubs/Cloud
// write to the folder named as upload_host; --storage sets it), the user's folders of slides and
// of papers, the courseware (slides) and papers recorded from the upload forms, and the web pages
// the add-in's links open in a browser. The lesson's slide pictures are stored the same way.
'use strict';
const crypto = require('crypto');
const fs = require('fs');
const os = require('os');
const path = require('path');

const SLIDES = 1, PAPERS = 2; // StudyItemType.Lesson, StudyItemType.Paper

module.exports = (ctx) => {
  const { opts, users, state, ok, fail } = ctx;
  const storage = path.resolve(opts.storage || path.join(os.tmpdir(), 'RainCloud', 'stand-in'));
  const bucket = 'rain';
  state.folders = [];
  state.coursewares = [];
  let nextId = 1;

  // The signed-in user of a request: the session cookie, and the body's auth when it carries one.
  const userOf = (req, body) => {
    const user = ctx.userOfRequest(req);
    const auth = body.auth || body.Auth;
    return user && (!auth || auth === ctx.tokenOf(user)) ? user : undefined;
  };
  const folderOf = (user, type, id) => state.folders.find((f) => f.userId === user.id && f.type === type && f.id === Number(id));
  const listFolders = (type) => (req, body) => {
    const user = userOf(req, body);
    if (!user) return fail(401, 'Not signed in');
    return ok({ directory: state.folders.filter((f) => f.userId === user.id && f.type === type).map(({ id, title }) => ({ id, title })) });
  };
  // A courseware or paper as the form posted it; its QR code is the address of its page.
  const record = (type) => (req, body) => {
    const user = userOf(req, body);
    if (!user || String(body.UserID) !== user.id) return fail(401, 'Not signed in');
    if (!Array.isArray(body.Slides) || body.Slides.length === 0) return fail(400, 'No slides');
    const item = { id: nextId++, type, userId: user.id, folderId: 0, title: body.Title, at: new Date().toISOString(), body };
    state.coursewares.push(item);
    ctx.log(`${type === PAPERS ? 'paper' : 'courseware'} ${item.id} "${item.title}" of user ${user.id}: ${body.Slides.length} slides`);
    const URL = `${ctx.baseUrl(req.host)}/v/qrcode/${item.id}.png`;
    return Object.assign(ok(null), type === PAPERS ? { paperID: item.id } : { ID: item.id }, { Pushed: false, URL });
  };
  // The page a link opens, for the user it names when its pass is that user's session token
  // followed by the server time, encrypted with "RainID" + user id (Utils.GetEncryptString).
  const page = (title, type) => (req, body) => {
    const user = users.find((u) => u.id === body.uid);
    let pass = null;
    try { pass = user && ctx.decrypt(String(body.token || ''), 'RainID' + user.id); } catch (e) { }
    if (!pass || !pass.startsWith(ctx.tokenOf(user)) || !/^\d+$/.test(pass.slice(ctx.tokenOf(user).length))) return fail(403, 'The link is not valid');
    const items = state.coursewares.filter((c) => c.userId === user.id && c.type === type).map((c) => `<li>${c.id}: ${c.title}</li>`);
    return ctx.raw('text/html; charset=utf-8', `<!DOCTYPE html><html><body><h1>${title}</h1><p>${user.name}${body.next ? ' · ' + body.next : ''}</p><ul>${items.join('')}</ul></body></html>`);
  };

  Object.assign(ctx.api, {
    // Short-lived storage credentials of one kind of upload (ppt_slide, lesson_slides).
    'GET /api/v3/upload/config': (req, body) => {
      const user = ctx.userOfRequest(req);
      if (!user) return { code: 401, success: false, msg: 'Not signed in' };
      const key = () => crypto.randomBytes(12).toString('hex');
      return {
        code: 0, success: true, msg: '', data: {
          provider: 'aliyun', bucket, upload_dir: `${body.type}/${user.id}/`, cdn_host: `${ctx.baseUrl(req.host)}/storage/${bucket}/`,
          upload_host: storage, region: 'stand-in', start_time: Math.floor(Date.now() / 1000), expire_time: 1800,
          credentials: { AccessKeyId: key(), AccessKeySecret: key(), SecurityToken: key() },
        },
      };
    },
    'GET /storage/:bucket/:type/:user/:file': (req, body, p) => {
      const file = path.join(storage, p.bucket, p.type, p.user, p.file);
      return file.startsWith(storage + path.sep) && fs.existsSync(file) ? ctx.raw('application/octet-stream', fs.readFileSync(file)) : undefined;
    },
    'POST /v/cards/ppt_own_collections': listFolders(SLIDES),
    'POST /v/quiz/ppt_own_papers': listFolders(PAPERS),
    // Create or rename a folder, or move coursewares into one.
    'POST /api/cop/ppt_change_directory': (req, body) => {
      const user = userOf(req, body);
      if (!user) return fail(401, 'Not signed in');
      const type = Number(body.type);
      if (body.op === 'move') {
        const target = folderOf(user, type, body.target_id);
        const items = state.coursewares.filter((c) => c.userId === user.id && c.type === type && (body.ids || []).includes(c.id));
        if (!target || items.length === 0) return fail(404, 'No such folder or courseware');
        items.forEach((c) => { c.folderId = target.id; });
        return ok(null);
      }
      const title = String(body.directory_title || '').trim();
      if (!title) return fail(400, 'The folder has no name');
      let folder = body.action === 'update' ? folderOf(user, type, body.directory_id) : undefined;
      if (body.action === 'update' && !folder) return fail(404, 'No such folder');
      if (!folder) state.folders.push(folder = { id: nextId++, userId: user.id, type });
      folder.title = title;
      return ok({ directory_id: folder.id, directory_title: folder.title });
    },
    'POST /api/new_collection': record(SLIDES),
    'POST /api/new_paper': record(PAPERS),
    'GET /v/qrcode/:id.png': (req, body, p) => ctx.raw('image/png', ctx.png('courseware ' + p.id, 120)),
    // Server time, which the links' pass carries.
    'GET /api/now': () => ({ Now: new Date().toISOString().replace(/^(\d+)-(\d+)-(\d+)T([\d:]+).*$/, '$2/$3/$1 $4') }),
    'GET /v/index/ppt_link': page('Paper library', PAPERS),
    'GET /v/index/ppt_share': page('Share courseware', SLIDES),
    'GET /v/course_market': page('Course market'),
  });

  // A stored file of an address handed out above, if it is there.
  ctx.storedFile = (url) => {
    const m = /\/storage\/([\w-]+)\/([\w-]+)\/([^/]+)\/([^/?]+)$/.exec(String(url || ''));
    const file = m && path.join(storage, m[1], m[2], m[3], m[4]);
    return file && fs.existsSync(file) ? file : null;
  };

  ctx.views.storage = () => storage;
  ctx.views.folders = () => state.folders;
  ctx.views.coursewares = () => state.coursewares.map(({ body, ...c }) => ({ ...c, slides: body.Slides }));
};
